/*
 * Contract to save raw bytes as a JobImage, optionally with a thumbnail, delete one, or read it as
 * Base64.
 */
using System.Threading.Tasks;
using Acquaint.Models;

namespace Acquaint.Native.Droid.WebServices
{
    public interface IImageService
    {
        Task<JobImage> SaveImage(byte[] rawData, bool generateThumbnail);
        Task<bool> DeleteImage(JobImage jobImage);
        Task<string> GetBase64Image(JobImage jobImage);
    }
}
