// Stand-in for the GIF recorder package's RecorderParameters type, which the project's
// ITexture interface names; no member of it is called.
namespace PrivoRio.GifCreator
{
    public class RecorderParameters { }
}
