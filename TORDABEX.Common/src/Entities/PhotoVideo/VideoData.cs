/*
 * A video payload whose FileName is treated as a disk path. LoadVideo reads that path on demand,
 * and VideoProcessEndedOk records a processing outcome.
 */
using System.IO;
using System.Runtime.Serialization;
using TORDABEX.Common.Definitions;
using Newtonsoft.Json;

namespace TORDABEX.Common.Entities.PhotoVideo
{
    /// <summary>
    /// Info sobre la carga de un archivo de video corto 
    /// </summary>
    [JsonObject]
    public class VideoData : FileData
    {
        
        [DataMember]
        [JsonProperty]
        public bool VideoProcessEndedOk { get; set; }

        /// <summary>
        /// Returns false with null bytes when FileName is empty or the path does not exist; the
        /// message says which case occurred. Exceptions from reading an existing file are not
        /// caught.
        /// </summary>
        public bool LoadVideo(out byte[] video, out string message)
        {
            if (string.IsNullOrEmpty(FileName))
            {
                video = null;
                message = $"Property 'FileName' is not setted.";
                return false;
            }

            if (File.Exists(FileName))
            {
                video = File.ReadAllBytes(FileName);
                message = $"Video '{FileName}' loaded";
                return true;
            }

            video = null;
            message = $"Video file '{FileName}' does not exist.";
            return false;
        }

        public VideoData()
        {
        }
    }
}
