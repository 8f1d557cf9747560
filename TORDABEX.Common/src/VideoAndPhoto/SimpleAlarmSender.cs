namespace TORDABEX.Common.VideoAndPhoto
{
}
