/*
 * Stores job photos as files in the app data folder. SaveImage writes the raw bytes under a fresh
 * GUID name and can write a scaled JPEG thumbnail beside it. DeleteImage removes both files, and
 * GetBase64Image reads the main file back for upload. The JobImage that SaveImage returns carries
 * the file names and absolute paths the other two methods rely on.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Acquaint.Models;
using Acquaint.Native.Droid.WebService;
using Acquaint.Util;
using Android.Media;
using static Android.Graphics.BitmapFactory;

namespace Acquaint.Native.Droid.WebServices
{
    public class ImageService : BaseService, IImageService
    {
        public ImageService() : base()
        {

        }

        /// <summary>
        /// Blank paths are skipped and file errors are swallowed, so this returns true whether or
        /// not any file existed or was deleted.
        /// </summary>
        public async Task<bool> DeleteImage(JobImage jobImage)
        {
            if (!string.IsNullOrWhiteSpace(jobImage.absolutePathName))
            {
                try
                {
                    System.IO.File.Delete(jobImage.absolutePathName);
                }
                catch (Exception)
                {
                }
            }
            if (!string.IsNullOrWhiteSpace(jobImage.thumbnailAbsolutePathName))
            {
                try
                {
                    System.IO.File.Delete(jobImage.thumbnailAbsolutePathName);
                }
                catch (Exception)
                {
                }
            }
            return true;
        }

        public async Task<JobImage> SaveImage(Byte[] rawData, bool generateThumbnail)
        {
            JobImage jobImage = new JobImage();
            String tmpID = Guid.NewGuid().ToString();
            jobImage.tmpID = tmpID;
            // Example: GUID "g" gives "g.jpg" and, with a thumbnail, "g_thumb.jpg", both in the
            // ApplicationData folder; the raw bytes are written unchanged.
            string fileName = tmpID + ".jpg";
            jobImage.physicalName = fileName;
            string filePath = GetFilePath(fileName);
            jobImage.absolutePathName = filePath;
            System.IO.File.WriteAllBytes(filePath, rawData);

            if (generateThumbnail)
            {
                String thumbTmpID = tmpID + "_thumb";
                //create thumb 
                string thumbFileName = thumbTmpID + ".jpg";
                jobImage.thumbnailPhysicalName = thumbFileName;
                string thumbFilePath = GetFilePath(thumbFileName);
                jobImage.thumbnailAbsolutePathName = thumbFilePath;
                var thumb = await CreateImageThumbnail(rawData);
                using (var ms = new MemoryStream())
                {
                    // The thumbnail is re-encoded as JPEG at quality 90 in memory, then written to
                    // disk in one call.
                    thumb.Compress(Android.Graphics.Bitmap.CompressFormat.Jpeg, 90, ms);
                    System.IO.File.WriteAllBytes(thumbFilePath, ms.ToArray());
                }
            }

            return jobImage;

        }

        /// <summary>
        /// Reads the whole original image, not the thumbnail, into memory; the base64 text is about
        /// four thirds of the file size.
        /// </summary>
        public async Task<String> GetBase64Image(JobImage jobImage)
        {
            byte[] imageAsBytes = System.IO.File.ReadAllBytes(jobImage.absolutePathName);
            return Convert.ToBase64String(imageAsBytes);
        }

        private string GetFilePath(string name)
        {
            return System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData, System.Environment.SpecialFolderOption.Create), name);
        }

        /// <summary>
        /// An image whose width or height is already at or below the configured thumbnail height is
        /// returned decoded but unscaled. Otherwise the target keeps that height and takes its
        /// width from the width-to-height ratio.
        /// </summary>
        private async Task<Android.Graphics.Bitmap> CreateImageThumbnail(Byte[] rawData)
        {
            var bm = DecodeByteArray(rawData, 0, rawData.Length);
            var height = Acquaint.Util.Settings.CameraObvavelThumbnailHeight;
            if (bm.Width <= height || bm.Height <= height)
            {
                return bm;
            }
            var ratio = (double)bm.Width / bm.Height;
            var newWidth = (int)(height * ratio);
            var scaled = await ThumbnailUtils.ExtractThumbnailAsync(bm, newWidth, height);
            return scaled;
        }
    }
}
