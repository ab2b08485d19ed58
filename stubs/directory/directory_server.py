#!/usr/bin/env python3
"""Stands in for the directory service: /wp-json/wp/v2/entity/ over the entities in a JSON data file.
GET filters by name (contains), city, state, type, blood_type, loc (lat,lng: within --radius-km, nearest first) and page (20 a page);
every returned entity carries the total count. POST adds an entity (kept in memory). Python 3 standard library only."""
import argparse, json, math, os, threading
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import urlsplit, parse_qs

PATH = "/wp-json/wp/v2/entity/"
PAGE = 20
lock = threading.Lock()


def norm(s):
    """Arabic spellings vary (ة/ه, أ/إ/آ/ا, ى/ي), so names compare after folding them."""
    s = (s or "").strip().lower()
    for a, b in (("ة", "ه"), ("أ", "ا"), ("إ", "ا"), ("آ", "ا"), ("ى", "ي")):
        s = s.replace(a, b)
    return " ".join(s.split())


def km(lat1, lng1, lat2, lng2):
    p1, p2 = math.radians(lat1), math.radians(lat2)
    d = math.sin((p2 - p1) / 2) ** 2 + math.cos(p1) * math.cos(p2) * math.sin(math.radians(lng2 - lng1) / 2) ** 2
    return 6371 * 2 * math.asin(math.sqrt(d))


def search(entities, q, radius):
    def one(k):
        v = q.get(k)
        return v[0] if v else None
    found = list(entities)
    name, city, state, typ, blood = one("name"), one("city"), one("state"), one("type"), one("blood_type")
    if name: found = [e for e in found if norm(name) in norm(e.get("name"))]
    if city: found = [e for e in found if norm(city) == norm(e.get("city"))]
    if state: found = [e for e in found if norm(state) == norm(e.get("state"))]
    if typ: found = [e for e in found if norm(typ) == norm(e.get("type"))]
    if blood: found = [e for e in found if blood.strip().upper() == (e.get("blood_type") or "").upper()]
    loc = one("loc")
    if loc:
        lat, lng = (float(x) for x in loc.split(","))
        dist = lambda e: km(lat, lng, float(e["geometry_location_lat"]), float(e["geometry_location_lng"]))
        # An entity without coordinates is near no position.
        found = [e for e in found if e.get("geometry_location_lat") is not None and e.get("geometry_location_lng") is not None]
        found = sorted((e for e in found if dist(e) <= radius), key=dist)
    page = int(one("page") or 1)
    page = max(page, 1)
    return [dict(e, count=len(found)) for e in found[(page - 1) * PAGE: page * PAGE]]


class Handler(BaseHTTPRequestHandler):
    def send(self, code, obj):
        body = json.dumps(obj, ensure_ascii=False).encode("utf-8")
        self.send_response(code)
        self.send_header("Content-Type", "application/json; charset=utf-8")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def do_GET(self):
        u = urlsplit(self.path)
        if u.path.rstrip("/") + "/" != PATH:
            return self.send(404, {"code": "rest_no_route"})
        try:
            with lock:
                result = search(self.server.entities, parse_qs(u.query), self.server.radius)
        except ValueError as e:
            return self.send(400, {"code": "rest_invalid_param", "message": str(e)})
        self.send(200, result)

    def do_POST(self):
        if urlsplit(self.path).path.rstrip("/") + "/" != PATH:
            return self.send(404, {"code": "rest_no_route"})
        try:
            e = json.loads(self.rfile.read(int(self.headers.get("Content-Length", 0))) or b"{}")
        except ValueError:
            return self.send(400, {"code": "rest_invalid_json"})
        if not isinstance(e, dict) or not e.get("name") or not e.get("type"):
            return self.send(400, {"code": "rest_missing_param", "message": "name and type are required"})
        with lock:
            e["id"] = max([x["id"] for x in self.server.entities] + [0]) + 1
            e.pop("count", None)
            self.server.entities.append(e)
        self.send(201, e)

    def log_message(self, *a):
        pass


def main():
    ap = argparse.ArgumentParser()
    ap.add_argument("--port", type=int, default=8087)
    ap.add_argument("--data", default=os.path.join(os.path.dirname(os.path.abspath(__file__)), "entities.json"))
    ap.add_argument("--radius-km", type=float, default=20)
    a = ap.parse_args()
    srv = ThreadingHTTPServer(("127.0.0.1", a.port), Handler)
    with open(a.data, encoding="utf-8") as f:
        srv.entities = json.load(f)
    srv.radius = a.radius_km
    print("directory service on 127.0.0.1:%d, %d entities" % (a.port, len(srv.entities)), flush=True)
    srv.serve_forever()


if __name__ == "__main__":
    main()
