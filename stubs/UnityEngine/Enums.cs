// Stand-in for the Unity engine's API: the enums src uses (values as in Unity).
using System;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, Depth = 3, Nothing = 4 }
    [Flags] public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }
    public enum LightType { Spot, Directional, Point }
    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane }
    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5, WindowsEditor = 7 }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
}
