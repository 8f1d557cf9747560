/*
 * File types numbered by family: audio 1xx, image 2xx, video 3xx and documents 4xx, each with an
 * x99 OTHER value. DEFAULT values sit at 1000 through 4000. MKV and the two Milestone types
 * continue from 3001, and HBOX is 5000.
 */
namespace TORDABEX.Common.Definitions
{
	public enum FILE_TYPE
	{
		WAV = 100,
		MP3 = 101,
		WMA = 102,
		AUDIO_OTHER = 199,
		AUDIO_DEFAULT = 1000,

		BMP = 200,
		JPG = 201,
		PNG = 202,
		GIF = 203,
		IMAGE_OTHER = 299,
		IMAGE_DEFAULT = 2000,

		AVI = 300,
		ASF = 301,
		MOV = 302,
		MP4 = 303,
		MPEG = 304,
		WMV = 305,
		VIDEO_OTHER = 399,
		VIDEO_DEFAULT = 3000,
		MKV = 3001,

		Milestone_DB_PIC = 3002,
		Milestone_DB_BLK = 3003,

		TXT = 400,
		XML = 401,
		PDF = 402,
		DOC = 403,
		XLS = 404,
		DOCS_OTHER = 499,
		DOCS_DEFAULT = 4000,

		HBOX = 5000,
	}
}
