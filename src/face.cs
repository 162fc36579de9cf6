/// <summary>
/// The three vertex indices of a triangle.
/// </summary>
public struct face
{
    public int f1;
    public int f2;
    public int f3;
}
