/*
 * Holds a 2D velocity field as a 64x64 RGB24 texture laid over a unit square in the object's local
 * XY plane, where red and green encode x and y velocity around a neutral 0.5. It also holds
 * editable lists of control vectors, solid rectangles, sources, sinks and vortices, measured in
 * texture pixels with y counted from the top. Two static sets track which textures and instances
 * are registered, so OnEnable can give a component whose texture is already claimed its own copy,
 * and OnDestroy can free it. Gizmo methods draw the square, the z volume set by sharpness and the
 * features. Helper methods paint radial gradients into source and sink discs, measure distances to
 * segments and rectangles, test whether a world point lies in a sink and pick a random world point
 * inside a source.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// ExecuteInEditMode makes Awake, OnEnable and OnDestroy run in the editor too, so texture
/// registration and cleanup also happen while a scene is being edited.
/// </summary>
[ExecuteInEditMode]
public class VelocityField2D : MonoBehaviour
{
    /// <summary>
    /// Red and green hold velocity, with 0.5 meaning zero; this component's own lifecycle methods
    /// create, copy and destroy the texture.
    /// </summary>
    [HideInInspector]
    public Texture2D velocityField;
    VelocityField2D.ToolType selectedTool;
    /// <summary>
    /// Parallel to controlVectorVel: entry j of both lists forms one arrow, its position in pixels
    /// with y from the top and its velocity in pixels with y pointing down.
    /// </summary>
    [HideInInspector]
    public List<Vector2> controlVectorPos=new List<Vector2>();
    [HideInInspector]
    public List<Vector2> controlVectorVel=new List<Vector2>();
    [HideInInspector]
    public List<Rect> solids = new List<Rect>();
    /// <summary>
    /// Source centres in pixels, paired by index with sourceRadii; every loop over sources reads
    /// both lists, so they must stay the same length.
    /// </summary>
    [HideInInspector]
    public List<Vector2> sources = new List<Vector2>();
    [HideInInspector]
    public List<float> sourceRadii = new List<float>();
    /// <summary>
    /// Sink centres in pixels, paired by index with sinkRadii in the same way as sources.
    /// </summary>
    [HideInInspector]
    public List<Vector2> sinks = new List<Vector2>();
    [HideInInspector]
    public List<float> sinkRadii = new List<float>();
    [HideInInspector]
    public List<Vector2> vortices = new List<Vector2>();
    [HideInInspector]
    public List<float> vorticesStrength = new List<float>();
    [HideInInspector]
    public List<Vector2> ccwVortices = new List<Vector2>();
    [HideInInspector]
    public List<float> ccwVorticesStrength = new List<float>();

    public int solverIterations=100;
    /// <summary>
    /// The selection gizmo box reaches 1/sharpness beyond the square, and LookupSinks scales local
    /// z by this value.
    /// </summary>
    public float sharpness = 1f;
    public float velocityScale=1f;

    /// <summary>
    /// Compared with 1 - sharpness*|z|; with sharpness 1 and this default, only points with |z|
    /// below 0.2 can count as inside a sink.
    /// </summary>
    public float maxNormalizedZDistanceToSink = 0.8f;

    public VelocityField2D()
    {
        
    }

	/// <summary>
	/// Textures claimed by any live instance; a texture found here during OnEnable is held by
	/// another component and gets copied.
	/// </summary>
	static HashSet<Texture2D> textures = new HashSet<Texture2D>();
    /// <summary>
    /// Instances already registered; this makes the OnEnable body run once per instance, even
    /// though Awake also calls it.
    /// </summary>
    static HashSet<VelocityField2D> vfs = new HashSet<VelocityField2D>();

    /// <summary>
    /// Called by the editor on reset and by OnEnable when no texture exists. It frees any old
    /// texture, then fills a new 64x64 texture with (0.5, 0.5, 0), the zero-velocity value. Clamped
    /// bilinear sampling blends between pixels and keeps edges from wrapping.
    /// </summary>
    void Reset()
    {
		if (velocityField != null) {
			textures.Remove(velocityField);
			DestroyImmediate (velocityField);
		}

		velocityField = new Texture2D(64, 64, TextureFormat.RGB24, false);
		for (int i = 0; i < velocityField.width; i++)
			for (int j = 0; j < velocityField.height; j++)
				velocityField.SetPixel (i, j, new Color (0.5f, 0.5f, 0f));
		velocityField.wrapMode = TextureWrapMode.Clamp;
		velocityField.filterMode = FilterMode.Bilinear;
		velocityField.Apply ();
		textures.Add (velocityField);
    }

    /// <summary>
    /// Copies the current texture pixel by pixel into a new one and switches to it, leaving the old
    /// texture registered for the instance still using it. Without this, destroying either instance
    /// would destroy a texture both reference.
    /// </summary>
    void Duplicate()
    {
        Texture2D newField = new Texture2D(velocityField.width, velocityField.height, TextureFormat.RGB24, false);
        for (int i = 0; i < velocityField.width; i++)
            for (int j = 0; j < velocityField.height; j++)
                newField.SetPixel(i, j, velocityField.GetPixel(i, j));

        velocityField = newField;
        velocityField.wrapMode = TextureWrapMode.Clamp;
        velocityField.filterMode = FilterMode.Bilinear;
        velocityField.Apply();
        textures.Add(velocityField);
    }

    void Awake()
    {
        // Registers early; the vfs check then turns Unity's later OnEnable call into a no-op.
        OnEnable();
    }

    void OnEnable()
    {
        if (vfs.Contains(this))
            return;

        vfs.Add(this);

        // No texture yet: build one. A texture already claimed elsewhere: copy it. Otherwise claim
        // the referenced texture as this instance's own.
        if (velocityField == null)
            Reset();
        else if (textures.Contains(velocityField))
            Duplicate();
        else
            textures.Add(velocityField);
    }

	/// <summary>
	/// Unregisters and immediately destroys the owned texture; DestroyImmediate is used because the
	/// component also runs in edit mode.
	/// </summary>
	void OnDestroy()
	{
		textures.Remove(velocityField);
		DestroyImmediate (velocityField);
        vfs.Remove(this);
    }

    void OnDrawGizmos()
	{
		if (!enabled)
			return;

		// Always outlines, in world space, the unit square spanned by local x and y that the
		// texture maps onto.
		Transform t = transform;
        Gizmos.color = Color.white;
        Vector3 UL = t.TransformPoint(new Vector3(0f, 1f, 0));
        Vector3 UR = t.TransformPoint(new Vector3(1f, 1f, 0));
        Vector3 LR = t.TransformPoint(new Vector3(1f, 0f, 0));
        Gizmos.DrawLine(t.position, UL);
        Gizmos.DrawLine(UL, UR);
        Gizmos.DrawLine(UR, LR);
        Gizmos.DrawLine(LR, t.position);
	}

    void OnDrawGizmosSelected()
    {

        if (!enabled)
            return;

        // Drawing in local space lets the square and the feature positions below use coordinates
        // from 0 to 1.
        Gizmos.matrix = transform.localToWorldMatrix;
        Gizmos.color = Color.green;
		Gizmos.DrawLine(Vector3.zero, Vector3.up);
		Gizmos.DrawLine(Vector3.up, Vector3.right+Vector3.up);
		Gizmos.DrawLine(Vector3.right+Vector3.up, Vector3.right);
		Gizmos.DrawLine(Vector3.right, Vector3.zero);

        // Outlines the region reached by the field, with the front face at z = +1/sharpness and
        // the back face at -1/sharpness, each corner pushed 1/sharpness outward. With sharpness 2,
        // the box spans -0.5 to 1.5 in x and y and -0.5 to 0.5 in z. The last four lines close the
        // back face.
        Gizmos.color = new Color(0f, 0f, 1f, 0.5f);
        Gizmos.DrawLine((-Vector3.up - Vector3.right + Vector3.forward) / sharpness, Vector3.up + (Vector3.up - Vector3.right + Vector3.forward) / sharpness);
        Gizmos.DrawLine(Vector3.up + (Vector3.up - Vector3.right + Vector3.forward) / sharpness, Vector3.right + Vector3.up + (Vector3.up + Vector3.right + Vector3.forward) / sharpness);
        Gizmos.DrawLine(Vector3.right + Vector3.up + (Vector3.up + Vector3.right + Vector3.forward) / sharpness, Vector3.right + (-Vector3.up + Vector3.right + Vector3.forward) / sharpness);
        Gizmos.DrawLine(Vector3.right + (-Vector3.up + Vector3.right + Vector3.forward) / sharpness, (-Vector3.up - Vector3.right + Vector3.forward) / sharpness);
        Gizmos.DrawLine((-Vector3.up - Vector3.right + Vector3.forward) / sharpness, (-Vector3.up - Vector3.right - Vector3.forward) / sharpness);
        Gizmos.DrawLine(Vector3.up + (Vector3.up - Vector3.right + Vector3.forward) / sharpness, Vector3.up + (Vector3.up - Vector3.right - Vector3.forward) / sharpness);
        Gizmos.DrawLine(Vector3.right + Vector3.up + (Vector3.up + Vector3.right + Vector3.forward) / sharpness, Vector3.right + Vector3.up + (Vector3.up + Vector3.right - Vector3.forward) / sharpness);
        Gizmos.DrawLine(Vector3.right + (-Vector3.up + Vector3.right + Vector3.forward) / sharpness, Vector3.right + (-Vector3.up + Vector3.right - Vector3.forward) / sharpness);
        Gizmos.DrawLine((-Vector3.up - Vector3.right - Vector3.forward) / sharpness, Vector3.up + (Vector3.up - Vector3.right - Vector3.forward) / sharpness);
        Gizmos.DrawLine(Vector3.up + (Vector3.up - Vector3.right - Vector3.forward) / sharpness, Vector3.right + Vector3.up + (Vector3.up + Vector3.right - Vector3.forward) / sharpness);
        Gizmos.DrawLine(Vector3.right + Vector3.up + (Vector3.up + Vector3.right - Vector3.forward) / sharpness, Vector3.right + (-Vector3.up + Vector3.right - Vector3.forward) / sharpness);
        Gizmos.DrawLine(Vector3.right + (-Vector3.up + Vector3.right - Vector3.forward) / sharpness, (-Vector3.up - Vector3.right - Vector3.forward) / sharpness);

        Gizmos.color = new Color(0.5f, 0.5f, 0.5f, 0.7f);
        foreach (Rect r in solids)
        {
            // Converts a pixel rectangle to local units; for example, r = (16, 8, 32, 16) on a
            // 64x64 texture gives centre (0.5, 0.75) and size (0.5, 0.25).
            Gizmos.DrawCube(new Vector3((r.x + r.width / 2) / velocityField.width, (velocityField.height - (r.y + r.height / 2)) / velocityField.height, 0),
                new Vector3(r.width / velocityField.width, r.height / velocityField.height, 0));
        }

        Gizmos.color = new Color(0f, 1f, 0f, 0.7f);
        for (int j = 0; j < sources.Count; j++)
            Gizmos.DrawSphere(new Vector3(sources[j].x / velocityField.width, (velocityField.height - sources[j].y) / velocityField.height, 0), sourceRadii[j] / Mathf.Min(velocityField.width, velocityField.height));

        Gizmos.color = new Color(1f, 0f, 0f, 0.7f);
        for (int j = 0; j < sinks.Count; j++)
            Gizmos.DrawSphere(new Vector3(sinks[j].x / velocityField.width, (velocityField.height - sinks[j].y) / velocityField.height, 0), sinkRadii[j] / Mathf.Min(velocityField.width, velocityField.height));

        Gizmos.color = new Color(1f, 1f, 1f, 0.7f);
        for (int j = 0; j < controlVectorPos.Count; j++)
        {
            Vector3 p = new Vector3(controlVectorPos[j].x / velocityField.width, (velocityField.height - controlVectorPos[j].y) / velocityField.height,0);
            // Velocity y is negated because pixel y runs downward; the two short diagonals draw a
            // cross at the arrow's base.
            Vector3 q = p + new Vector3(controlVectorVel[j].x / velocityField.width, -controlVectorVel[j].y / velocityField.height,0);
            Gizmos.DrawLine(p, q);
            Gizmos.DrawLine(p + new Vector3(-0.01f, -0.01f,0), p + new Vector3(0.01f, 0.01f,0));
            Gizmos.DrawLine(p + new Vector3(0.01f, -0.01f,0), p + new Vector3(-0.01f, 0.01f,0));
        }
    }

    /// <summary>
    /// Paints each pixel inside each source disc with an outward unit direction scaled by 0.25, so
    /// colours range from 0.25 to 0.75. For example, with height 64, source (10.7, 20.2) and radius
    /// 3, the centre becomes (10, 43), the loops cover rows 40 to 45 and columns 7 to 12, and pixel
    /// (12, 43) becomes (0.75, 0.5, 0). A pixel exactly at the centre normalizes to zero and stays
    /// neutral.
    /// </summary>
    private void AddGradientsInsideSources()
    {
        for (int i = 0; i < sources.Count; i++)
        {
            int centerX = (int)sources[i].x;
            int centerY = (int)sources[i].y + 1;
            Vector2 center = new Vector2(centerX, velocityField.height - centerY);

            for (int j = Math.Max(0, Mathf.FloorToInt(center[1] - sourceRadii[i])); j < Math.Min(velocityField.height, Mathf.CeilToInt(center[1] + sourceRadii[i])); j++)
                for (int k = Math.Max(0, Mathf.FloorToInt(center[0] - sourceRadii[i])); k < Math.Min(velocityField.width, Mathf.CeilToInt(center[0] + sourceRadii[i])); k++)
                {
                    Vector2 diff = new Vector2(k, j) - center;

                    if (diff.magnitude <= sourceRadii[i])
                    {
                        diff.Normalize();
                        diff *= 0.25f;
                        velocityField.SetPixel(k, j, new Color(0.5f + diff.x, 0.5f + diff.y, 0f, 1f));
                    }
                }
        }

        // SetPixel writes reach the GPU texture only after Apply.
        velocityField.Apply();
    }

    /// <summary>
    /// Same as the source painting, but the direction points toward the centre, so a pixel to the
    /// right of the centre becomes (0.25, 0.5, 0).
    /// </summary>
    private void AddGradientsInsideSinks()
    {
        for (int i = 0; i < sinks.Count; i++)
        {
            int centerX = (int)sinks[i].x;
            int centerY = (int)sinks[i].y + 1;
            Vector2 center = new Vector2(centerX, velocityField.height - centerY);

            for (int j = Math.Max(0, Mathf.FloorToInt(center[1] - sinkRadii[i])); j < Math.Min(velocityField.height, Mathf.CeilToInt(center[1] + sinkRadii[i])); j++)
                for (int k = Math.Max(0, Mathf.FloorToInt(center[0] - sinkRadii[i])); k < Math.Min(velocityField.width, Mathf.CeilToInt(center[0] + sinkRadii[i])); k++)
                {
                    Vector2 diff = center - new Vector2(k, j);
                    if (diff.magnitude <= sinkRadii[i])
                    {
                        diff.Normalize();
                        diff *= 0.25f;
                        velocityField.SetPixel(k, j, new Color(0.5f + diff.x, 0.5f + diff.y, 0f, 1f));
                    }
                }
        }

        velocityField.Apply();
    }

    /// <summary>
    /// Projects p onto the segment's direction, falling back to endpoint distance when the
    /// projection lies before a or past b. For example, with a (0,0) and b (4,0), p (2,3) projects
    /// to 2 and returns 3, while p (6,1) returns √5. A zero-length segment gives d 0, so the result
    /// is the distance to a.
    /// </summary>
    private float DistPointLineSegment(Vector2 p, Vector2 a, Vector2 b)
    {
        Vector2 ap = p - a;
        Vector2 ab = b - a;

        float mag = ab.magnitude;
        ab.Normalize();

        float d = Vector2.Dot(ab, ap);

        if (d < 0f)
            return ap.magnitude;
        else if (d > mag)
            return (p-b).magnitude;

        ab *= d;

        return (p - (a + ab)).magnitude;
    }

    /// <summary>
    /// Returns 0 for a point inside r, otherwise the distance to the point found by clamping p into
    /// r. Corners are tried with a strict comparison, so a tie keeps the earlier corner, and the
    /// default UpperRight stays if every corner is 1024 or more away. For example, r (0,0,4,2) and
    /// p (6,3) clamp to (4,2), returning √5 and UpperRight.
    /// </summary>
    private float DistPointRect(Vector2 p, Rect r, out SolidCorner closestCorner)
    {
        closestCorner = SolidCorner.UpperRight;

        if(r.Contains(p))
        {
            float mind = 1024.0f;
            float d=(p-new Vector2(r.xMin,r.yMin)).magnitude;
            if(d<mind)
            {
                mind=d;
                closestCorner=SolidCorner.LowerLeft;
            }

            d=(p-new Vector2(r.xMax,r.yMin)).magnitude;
            if(d<mind)
            {
                mind=d;
                closestCorner=SolidCorner.LowerRight;
            }

            d=(p-new Vector2(r.xMax,r.yMax)).magnitude;
            if(d<mind)
            {
                mind=d;
                closestCorner=SolidCorner.UpperRight;
            }

            d=(p-new Vector2(r.xMin,r.yMax)).magnitude;
            if(d<mind)
            {
                mind=d;
                closestCorner=SolidCorner.UpperLeft;
            }

            return 0f;
        }

        Vector2 closest;

        closest.x = Mathf.Min(r.xMax, Mathf.Max(r.xMin, p.x));
        closest.y = Mathf.Min(r.yMax, Mathf.Max(r.yMin, p.y));

        float mind2 = 1024.0f;
        float d2 = (p - new Vector2(r.xMin, r.yMin)).magnitude;
        if (d2 < mind2)
        {
            mind2 = d2;
            closestCorner = SolidCorner.LowerLeft;
        }

        d2 = (p - new Vector2(r.xMax, r.yMin)).magnitude;
        if (d2 < mind2)
        {
            mind2 = d2;
            closestCorner = SolidCorner.LowerRight;
        }

        d2 = (p - new Vector2(r.xMax, r.yMax)).magnitude;
        if (d2 < mind2)
        {
            mind2 = d2;
            closestCorner = SolidCorner.UpperRight;
        }

        d2 = (p - new Vector2(r.xMin, r.yMax)).magnitude;
        if (d2 < mind2)
        {
            mind2 = d2;
            closestCorner = SolidCorner.UpperLeft;
        }

        return (p - closest).magnitude;
    }

    /// <summary>
    /// Returns true only when the world point passes the z test, then maps to pixels (local (0.5,
    /// 0.5) on 64x64 becomes (32, 31)) and lies strictly inside some sink disc. With no sinks, the
    /// result is false.
    /// </summary>
    public bool LookupSinks(Vector3 pos)
    {
        Transform t = transform;

        Vector3 p = t.InverseTransformPoint(pos);

        // For non-negative sharpness this reduces to 1 - sharpness*|z|, which is 1 on the square's
        // plane.
        float boundsDistance = Mathf.Min(Mathf.Min(1, sharpness * p.z + 1), -sharpness * p.z + 1);

        if (boundsDistance <= maxNormalizedZDistanceToSink)
            return false;

        Vector2 coord = new Vector2(p.x * velocityField.width, velocityField.height - 1 - p.y * velocityField.height);

        for (int i = 0; i < sinks.Count; i++)
        {
            if ((coord - sinks[i]).magnitude - sinkRadii[i] < 0f)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Picks a source uniformly by index and offsets it by a random point in its disc. It flips y
    /// as height minus y and maps the result to world space at local z 0. With no sources, the
    /// index is 0 and sources[0] throws.
    /// </summary>
    public Vector3 PickSource()
    {
        int index = UnityEngine.Random.Range(0, sources.Count);
        Vector2 coord = sources[index];
        Transform t = transform;
        Vector3 rnd = UnityEngine.Random.insideUnitCircle * sourceRadii[index];
        Vector3 pos = t.TransformPoint(new Vector3((coord.x + rnd.x) / velocityField.width, (velocityField.height - (coord.y + rnd.y)) / velocityField.height, 0));
        return pos;
    }

    /// <summary>
    /// Result of DistPointRect, where Lower means the Rect's yMin and Upper means its yMax.
    /// </summary>
    internal enum SolidCorner { UpperLeft, UpperRight, LowerLeft, LowerRight }

    internal enum ToolType
    {
        Vector,
        Solid,
        Source,
        Sink,
        Vortex,
        CCWVortex
    }
}
