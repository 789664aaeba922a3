// A stand-in for the Unity engine's API, not the engine: its value types, Mathf and Random.
using System;

namespace UnityEngine;

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
}

public struct Quaternion
{
    public float x, y, z, w;

    public Quaternion(float x, float y, float z, float w)
    {
        this.x = x;
        this.y = y;
        this.z = z;
        this.w = w;
    }

    public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

    /// <summary>Rotates z degrees about z, then x about x, then y about y.</summary>
    public static Quaternion Euler(float x, float y, float z) =>
        Axis(new Vector3(0, 1, 0), y) * Axis(new Vector3(1, 0, 0), x) * Axis(new Vector3(0, 0, 1), z);

    private static Quaternion Axis(Vector3 axis, float degrees)
    {
        float half = degrees * (float)Math.PI / 360f, sin = (float)Math.Sin(half);
        return new Quaternion(axis.x * sin, axis.y * sin, axis.z * sin, (float)Math.Cos(half));
    }

    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
        a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
        a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
        a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
        a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
}

/// <summary>
/// Equality here is exact per component; Unity's Color == allows a tiny difference.
/// </summary>
public record struct Color(float r, float g, float b, float a)
{
    public static Color red => new Color(1f, 0f, 0f, 1f);

    public static Color white => new Color(1f, 1f, 1f, 1f);
}

public static class Mathf
{
    public static float Sqrt(float f) => (float)Math.Sqrt(f);
}

public static class Random
{
    private static System.Random source = new System.Random();

    /// <summary>For tests: the same seed gives the same rolls.</summary>
    public static void InitState(int seed) => source = new System.Random(seed);

    /// <summary>
    /// Only the int overload exists here, its max exclusive as in Unity; Unity also has a float
    /// overload.
    /// </summary>
    public static int Range(int min, int max) => source.Next(min, max);
}
