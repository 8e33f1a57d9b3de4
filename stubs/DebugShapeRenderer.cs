// Stand-in for DebugShapeRenderer of the XNA "Shape Rendering" sample (outside code, not in the
// tree): queues lines, boxes and spheres to draw for debugging. A renderer, so a plain stand-in:
// the shapes are taken and nothing is drawn.
using Microsoft.Xna.Framework;

public static class DebugShapeRenderer
{
	public static void AddLine(Vector3 a, Vector3 b, Color color)
	{
	}

	public static void AddBoundingBox(BoundingBox box, Color color)
	{
	}

	public static void AddBoundingSphere(BoundingSphere sphere, Color color)
	{
	}
}
