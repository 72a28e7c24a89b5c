/*
 * Plain mutable pair of integer width and height.
 */
namespace JalneTia;

internal struct SizeT
{
    public int Width;
    public int Height;

    public SizeT(int width, int height)
    {
        Width = width;
        Height = height;
    }
}
