using UnityEngine;

public static class MathUtils
{
    // a·(x + z)^pow + b·x + c, the curve the levels and achievements grow by.
    public static int QuadFunc(int a, int b, int c, int x, int z, int pow)
    {
        return (int)(a * Mathf.Pow(x + z, pow) + b * x + c);
    }
}
