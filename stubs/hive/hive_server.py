# Stand-in for the app's "Hive" backend (Settings.HiveURL), answering the calls made by
# Acquaint.Native.Droid's BaseService, LoginService, JobService and LocationService over users, jobs and
# organisation locations read from a data file. Python 3 standard library only.
#   python3 hive_server.py --port 8085 --data hive_data.json --state DIR --token-lifetime SECONDS
#   python3 hive_server.py --hash PASSWORD    (prints a password hash for the data file)
import argparse, base64, binascii, datetime, hashlib, hmac, json, os, secrets, shutil, sys, tempfile, threading, time
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

DATE_KEYS = ("dueDate", "startedAt", "completedAt", "createdAt")  # ISO in the data file, microseconds since epoch on the wire
INTERNAL_KEYS = ("assignedUserID", "serverCompleted")  # data-file / server-side only, never sent
LOCK = threading.Lock()


def hash_password(password, salt=None, iterations=100000):
    salt = salt or secrets.token_hex(16)
    digest = hashlib.pbkdf2_hmac("sha256", password.encode("utf-8"), bytes.fromhex(salt), iterations)
    return "pbkdf2_sha256$%d$%s$%s" % (iterations, salt, digest.hex())


def check_password(password, stored):
    try:
        algo, iterations, salt, _ = stored.split("$")
    except (AttributeError, ValueError):
        return False
    return algo == "pbkdf2_sha256" and hmac.compare_digest(hash_password(password or "", salt, int(iterations)), stored)


def micros(value):
    """An ISO date from the data file ('2026-12-28T09:00:00Z') as microseconds since the epoch."""
    if not isinstance(value, str):
        return value
    dt = datetime.datetime.fromisoformat(value.replace("Z", "+00:00"))
    if dt.tzinfo is None:
        dt = dt.replace(tzinfo=datetime.timezone.utc)
    return int(dt.timestamp() * 1000000)


def wire(obj):
    """A deep copy of a data-file object in the client's shape: dates as microseconds, internal keys dropped."""
    if isinstance(obj, list):
        return [wire(o) for o in obj]
    if isinstance(obj, dict):
        return {k: (micros(v) if k in DATE_KEYS else wire(v)) for k, v in obj.items() if k not in INTERNAL_KEYS}
    return obj


def image_ids(job):
    return [img.get("tmpID") for task in (job.get("tasks") or []) for img in (task.get("images") or []) if img.get("tmpID")]


class Store:
    """The mutable copy of the data file plus received files, all under the state dir."""

    def __init__(self, data_file, state_dir, token_lifetime):
        self.state, self.lifetime = state_dir, token_lifetime
        for sub in ("received", "uploads", "completions"):
            os.makedirs(os.path.join(state_dir, sub), exist_ok=True)
        self.db_path = os.path.join(state_dir, "data.json")
        if not os.path.exists(self.db_path):
            shutil.copyfile(data_file, self.db_path)
        with open(self.db_path, encoding="utf-8") as f:
            self.db = json.load(f)
        self.db.setdefault("tokens", {})

    def save(self):
        tmp = self.db_path + ".tmp"
        with open(tmp, "w", encoding="utf-8") as f:
            json.dump(self.db, f, indent=1)
        os.replace(tmp, self.db_path)

    def path(self, *parts):
        return os.path.join(self.state, *[p.replace("/", "_").replace("\\", "_").replace("..", "_") for p in parts])

    def received_job(self, job_tmp_id):
        p = self.path("received", "%s.json" % job_tmp_id)
        if not os.path.exists(p):
            return None
        with open(p, encoding="utf-8") as f:
            return json.load(f)["job"]

    def outstanding(self, job_tmp_id, job):
        return [i for i in image_ids(job) if not os.path.exists(self.path("uploads", job_tmp_id, i + ".jpg"))]

    def user_for_token(self, header):
        if not header or not header.startswith("Bearer "):
            return None
        entry = self.db["tokens"].get(header[7:].strip())
        if not entry or entry["validUntil"] <= time.time():
            return None
        return next((u for u in self.db["users"] if u["id"] == entry["userID"]), None)


class Handler(BaseHTTPRequestHandler):
    # Every reply carries its length, so the connection stays open for the client's next request (the app
    # posts on the connection of its connection test); with HTTP/1.0 it closed under a reused connection.
    protocol_version = "HTTP/1.1"
    store = None

    def log_message(self, fmt, *args):
        pass

    def reply(self, status, body, user=None):
        data = json.dumps(body).encode("utf-8")
        self.send_response(status)
        self.send_header("Content-Type", "application/json; charset=utf-8")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)
        print("%s %s %s -> %d%s" % (time.strftime("%H:%M:%S"), self.command, self.path, status,
                                    " (%s)" % user["username"] if user else ""), flush=True)

    def error(self, status, code, message, user=None, **extra):
        self.reply(status, dict(responseCode=code, errorMessage=message, **extra), user)

    def do_GET(self):
        path = self.path.split("?")[0].rstrip("/").lower()
        if path == "/connectiontest":
            return self.reply(200, {"responseCode": "SUCCESS", "serverTime": int(time.time() * 1000000)})
        if path.startswith("/photos/"):  # a job's main photo, as its mainImageURL names it
            file = os.path.join(os.path.dirname(os.path.abspath(__file__)), "photos", os.path.basename(path))
            if os.path.isfile(file):
                with open(file, "rb") as f:
                    data = f.read()
                self.send_response(200)
                self.send_header("Content-Type", "image/png")
                self.send_header("Content-Length", str(len(data)))
                self.end_headers()
                return self.wfile.write(data)
        if path == "/getallorganisationlocations":
            user = self.store.user_for_token(self.headers.get("Authorization"))
            if not user:
                return self.error(401, "TOKEN_EXPIRED", "The token is missing, unknown or expired.")
            return self.reply(200, wire(self.store.db["locations"]), user)
        self.error(404, "NOT_FOUND", "No such path: " + path)

    def do_POST(self):
        path = self.path.split("?")[0].rstrip("/").lower()
        try:
            body = json.loads(self.rfile.read(int(self.headers.get("Content-Length") or 0)) or b"{}")
            if not isinstance(body, dict):
                raise ValueError("not an object")
        except ValueError as e:
            return self.error(400, "BAD_REQUEST", "The body is not a JSON object: %s" % e)
        if path == "/login":
            return self.login(body)
        routes = {"/synchronisejobs": self.synchronise, "/uploadjobdata": self.upload_job_data,
                  "/uploadjobresource": self.upload_resource, "/completejob": self.complete_job}
        if path not in routes:
            return self.error(404, "NOT_FOUND", "No such path: " + path)
        user = self.store.user_for_token(self.headers.get("Authorization"))
        if not user:
            return self.error(401, "TOKEN_EXPIRED", "The token is missing, unknown or expired.")
        with LOCK:
            routes[path](body, user)

    def login(self, body):
        name = (body.get("emailAddress") or "").strip().lower()
        user = next((u for u in self.store.db["users"]
                     if name and name in (u["username"].lower(), u.get("emailAddress", "").lower())), None)
        if not user or not check_password(body.get("password"), user["passwordHash"]):
            return self.error(403, "INVALID_CREDENTIALS", "Unknown user or wrong password.")
        token, valid_until = secrets.token_hex(24), time.time() + self.store.lifetime
        with LOCK:
            tokens = self.store.db["tokens"]
            for t in [t for t, e in tokens.items() if e["validUntil"] <= time.time()]:
                del tokens[t]
            tokens[token] = {"userID": user["id"], "validUntil": valid_until}
            self.store.save()
        self.reply(200, {"responseCode": "SUCCESS", "userID": user["id"], "locationID": user["locationID"],
                         "token": token, "validUntil": int(valid_until * 1000000)}, user)

    def synchronise(self, body, user):
        known = set(body.get("currentJobIDs") or [])
        mine = [j for j in self.store.db["jobs"] if j.get("assignedUserID") == user["id"]]
        new_jobs = [wire(j) for j in mine if j["id"] not in known and not j.get("serverCompleted")]
        for j in new_jobs:  # a photo path in the data file becomes this server's URL
            if (j.get("mainImageURL") or "").startswith("/"):
                j["mainImageURL"] = "http://" + self.headers.get("Host") + j["mainImageURL"]
        deleted = sorted(known - {j["id"] for j in mine})
        self.reply(200, {"responseCode": "SUCCESS", "newJobs": new_jobs, "deletedJobIDs": deleted}, user)

    def upload_job_data(self, body, user):
        job = body.get("job")
        if not isinstance(job, dict) or not job.get("tmpID"):
            return self.error(400, "BAD_REQUEST", "No job with a tmpID in the request.", user)
        with open(self.store.path("received", job["tmpID"] + ".json"), "w", encoding="utf-8") as f:
            json.dump({"receivedAt": int(time.time() * 1000000), "userID": user["id"],
                       "deviceID": body.get("deviceID"), "job": job}, f, indent=1)
        for stored in self.store.db["jobs"]:
            if stored["tmpID"] == job["tmpID"] or (job.get("id") and stored["id"] == job["id"]):
                for key in ("currentStatus", "startedAt", "tasks"):
                    if key in job:
                        stored[key] = job[key]
        self.store.save()
        self.reply(200, {"responseCode": "SUCCESS", "outstandingResourceTmpIDs": self.store.outstanding(job["tmpID"], job)}, user)

    def upload_resource(self, body, user):
        job_tmp_id, tmp_id = body.get("jobTmpID") or "", body.get("tmpID") or ""
        job = self.store.received_job(job_tmp_id)
        if job is None or tmp_id not in image_ids(job):
            return self.error(404, "UNKNOWN_RESOURCE", "No uploaded job data lists this image.", user, success=False)
        try:
            content = base64.b64decode(body.get("base64Content") or "", validate=True)
        except (binascii.Error, ValueError):
            return self.error(400, "BAD_REQUEST", "base64Content is not valid base64.", user, success=False)
        if not content:
            return self.error(400, "BAD_REQUEST", "base64Content is empty.", user, success=False)
        os.makedirs(self.store.path("uploads", job_tmp_id), exist_ok=True)
        with open(self.store.path("uploads", job_tmp_id, tmp_id + ".jpg"), "wb") as f:
            f.write(content)
        self.reply(200, {"responseCode": "SUCCESS", "success": True}, user)

    def complete_job(self, body, user):
        job_tmp_id = body.get("jobTmpID") or ""
        job = self.store.received_job(job_tmp_id)
        if job is None:
            return self.error(404, "UNKNOWN_JOB", "No job data was uploaded for this job.", user)
        outstanding = self.store.outstanding(job_tmp_id, job)
        if not outstanding:
            with open(self.store.path("completions", job_tmp_id + ".json"), "w", encoding="utf-8") as f:
                json.dump({"completedAt": int(time.time() * 1000000), "userID": user["id"], "jobID": job.get("id"),
                           "images": image_ids(job)}, f, indent=1)
            for stored in self.store.db["jobs"]:
                if stored["tmpID"] == job_tmp_id:
                    stored["serverCompleted"] = True
            self.store.save()
        self.reply(200, {"responseCode": "SUCCESS", "outstandingResourceTmpIDs": outstanding}, user)


def main():
    here = os.path.dirname(os.path.abspath(__file__))
    p = argparse.ArgumentParser(description="Hive backend stand-in")
    p.add_argument("--port", type=int, default=8085)
    p.add_argument("--data", default=os.path.join(here, "hive_data.json"))
    p.add_argument("--state", default=None, help="state dir (default: a new temp dir)")
    p.add_argument("--token-lifetime", type=float, default=8 * 3600, help="seconds a login token stays valid")
    p.add_argument("--hash", metavar="PASSWORD", help="print a password hash for the data file and exit")
    a = p.parse_args()
    if a.hash is not None:
        return print(hash_password(a.hash))
    state = a.state or tempfile.mkdtemp(prefix="hive-state-")
    Handler.store = Store(a.data, state, a.token_lifetime)
    server = ThreadingHTTPServer(("127.0.0.1", a.port), Handler)
    print("hive: http://127.0.0.1:%d data=%s state=%s token-lifetime=%ss" % (a.port, a.data, state, a.token_lifetime), flush=True)
    try:
        server.serve_forever()
    except KeyboardInterrupt:
        pass


if __name__ == "__main__":
    sys.exit(main())
