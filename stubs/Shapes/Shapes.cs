// Stand-in for the Shapes drawing library (a renderer, not rebuilt): the members that the game's scripts call.
// ImmediateModeShapeDrawer's DrawShapes runs for every camera, every frame, while it is enabled, as in Shapes;
// the drawing calls draw nothing. Not Shapes' code.
using System;
using UnityEngine;
using UnityEngine.Rendering;

namespace Shapes
{
    public enum LineGeometry
    {
        Volumetric3D
    }

    public enum ThicknessSpace
    {
        Pixels
    }

    public enum LineEndCap
    {
        Square
    }

    public class ImmediateModeShapeDrawer : MonoBehaviour
    {
        public virtual void DrawShapes(Camera cam)
        {
        }

        void OnEnable()
        {
            Camera.onPreRender += DrawShapes;
        }

        void OnDisable()
        {
            Camera.onPreRender -= DrawShapes;
        }
    }

    public static class Draw
    {
        public static LineGeometry LineGeometry { get; set; }
        public static ThicknessSpace ThicknessSpace { get; set; }
        public static LineEndCap LineEndCaps { get; set; }
        public static float Thickness { get; set; }
        public static Matrix4x4 Matrix { get; set; }

        class DrawCommand : IDisposable
        {
            public void Dispose()
            {
            }
        }

        public static IDisposable Command(Camera cam, CameraEvent cameraEvent)
        {
            return new DrawCommand();
        }

        public static void ResetAllDrawStates()
        {
            LineGeometry = default;
            ThicknessSpace = default;
            LineEndCaps = default;
            Thickness = default;
            Matrix = Matrix4x4.identity;
        }

        public static void Disc(Vector3 pos, float radius, Color color)
        {
        }
    }

    public static class ShapesMath
    {
        public const float TAU = MathF.PI * 2;

        public static Vector2 AngToDir(float angle)
        {
            return new Vector2(MathF.Cos(angle), MathF.Sin(angle));
        }
    }
}
