/*
 * Exercises the velocity-field and particle scripts and the LatticeBoltzmann grid through the
 * engine host. Fields are built as child objects under a particle system, the host is stepped in
 * fixed increments, and positions, velocities, energies, textures and gizmo lines are checked
 * against values worked out from each field's 64×64 texture and transform. A texel colour maps to
 * velocity as (colour − 0.5) × velocityScale. A pixel (px, py) sits at local (px/64, (64 −
 * py)/64), so pixel y grows downward. The lattice tests run stream then collide by hand and read
 * the result back through a texture centred on 0.5.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Cell = LatticeBoltzmann.CellType;

public class FieldTests : EngineTest
{
	static void Near(Vector3 e, Vector3 a, float tol = 1e-4f)
	{
		Assert.True((e - a).magnitude < tol, e + " vs " + a);
	}

	// A field under parent at local pos, turned z degrees about z, its texture filled with (r, g).
	static VelocityField2D Field(GameObject parent, Vector3 pos, float z, float r, float g, float scale = 4f)
	{
		GameObject go = Child(parent, "field");
		go.transform.localPosition = pos;
		go.transform.localRotation = Quaternion.Euler(0, 0, z);
		VelocityField2D f = go.AddComponent<VelocityField2D>();
		// With scale 4, a channel of 0.75 becomes +1 and one of 0.25 becomes −1, because each
		// channel is read around 0.5.
		f.velocityScale = scale;
		for (int i = 0; i < 64; i++)
			for (int j = 0; j < 64; j++)
				f.velocityField.SetPixel(i, j, new Color(r, g, 0));
		return f;
	}

	static ParticleEmitter Emitter(GameObject go, float rate)
	{
		// Setting min and max emission to the same rate takes the randomness out of how many
		// particles appear over time.
		ParticleEmitter e = go.AddComponent<ParticleEmitter>();
		e.minEmission = e.maxEmission = rate;
		return e;
	}

	[Fact]
	public void ParticlesEmitWithCarryAndTakeTheFieldsAverageVelocity()
	{
		GameObject ps = new GameObject("ps");
		ParticleEmitter e = Emitter(ps, 3f);
		CustomParticleSystem cps = ps.AddComponent<CustomParticleSystem>();
		Field(ps, new Vector3(0.5f, -0.5f, 0), 90, 0.75f, 0.5f);           // mask 1, local (1,0) turned to (0,1)
		Field(ps, new Vector3(0.25f, -0.5f, 0), 0, 0.25f, 0.5f).sharpness = 2; // x = -0.25: mask 0.5, (-1,0)
		Field(ps, new Vector3(-0.5f, -0.5f, 0), 0, 1f, 1f).enabled = false;
		int[] counts = new int[10];
		for (int i = 0; i < 10; i++)
		{
			Host.Step(0.1f);
			counts[i] = e.particles.Length;
			if (i == 3)
			{
				// This is the weighted average of (0, 1) at mask 1 and (−1, 0) at mask 0.5: (−0.5,
				// 1) / 1.5 = (−1/3, 2/3). The position is that velocity times one 0.1 s step, so
				// the particle first counted at i = 3 has moved once.
				Near(new Vector3(-1f / 3, 2f / 3, 0), e.particles[0].velocity);
				Near(new Vector3(-1f / 30, 2f / 30, 0), e.particles[0].position);
			}
		}
		// At 3 per second over 0.1 s steps, the first particle appears on the fourth step and one
		// more every third step after it.
		Assert.Equal(new[] { 0, 0, 0, 1, 1, 1, 2, 2, 2, 3 }, counts);
		Assert.False(e.emit);
		// A point outside every field gets zero velocity.
		Near(Vector3.zero, cps.LookupVelocity(new Vector3(5, 5, 0)));
	}

	[Fact]
	public void ParticlesStartAtSourcesAndDrainInSinks()
	{
		GameObject ps = new GameObject("ps");
		ParticleEmitter e = Emitter(ps, 20f);
		CustomParticleSystem cps = ps.AddComponent<CustomParticleSystem>();
		cps.emitFromSources = true;
		cps.sinkEnergyDrainFactor = 0.25f;
		VelocityField2D f = Field(ps, Vector3.zero, 0, 0.75f, 0.5f, 2f);
		// Colour (0.75, 0.5) at scale 2 gives velocity (0.5, 0), which over 0.1 s is the 0.05 x
		// shift checked below. The sink's 10 px radius covers the whole 4 px source disc, so every
		// new particle starts inside the sink.
		f.transform.localScale = new Vector3(2, 2, 1);
		f.sources.Add(new Vector2(16, 16));
		f.sourceRadii.Add(4);
		f.sinks.Add(new Vector2(16, 16));
		f.sinkRadii.Add(10);
		// A disabled field's source at (60, 60) must never be picked; a particle from it would
		// land far from (0.55, 1.5).
		VelocityField2D off = Field(ps, Vector3.zero, 0, 0.5f, 0.5f);
		off.sources.Add(new Vector2(60, 60));
		off.sourceRadii.Add(1);
		off.enabled = false;
		Host.Step(0.1f);
		Particle[] first = e.particles;
		// 20 per second over a 0.1 s step gives two particles on the first step.
		Assert.Equal(2, first.Length);
		foreach (Particle p in first)
		{
			// picked within 4 px (0.125 world) of the source at (0.5, 1.5), then moved 0.05 on x
			Assert.True((p.position - new Vector3(0.55f, 1.5f, 0)).magnitude <= 0.125f + 1e-4f, p.position.ToString());
			Near(new Vector3(0.5f, 0, 0), p.velocity);
			Assert.Equal(3.001f * 0.25f - 0.101f, p.energy, 4);
		}
		Host.Step(0.1f);
		Assert.Equal(4, e.particles.Length);
		for (int i = 0; i < 2; i++)
		{
			// Particles keep their order: the first two are the same ones, moved another 0.05 on
			// x.
			Near(first[i].position + new Vector3(0.05f, 0, 0), e.particles[i].position);
			// Inside the sink the energy is multiplied by sinkEnergyDrainFactor and then reduced
			// by 0.1, once per step.
			Assert.Equal(first[i].energy * 0.25f - 0.1f, e.particles[i].energy, 4);
		}
		// An object with CustomParticleSystem but no ParticleEmitter must log the message below.
		// Stdout is swapped for a StringWriter to capture it, and it is restored even if the step
		// throws.
		GameObject bare = new GameObject("bare");
		bare.AddComponent<CustomParticleSystem>();
		Field(bare, Vector3.zero, 0, 0.5f, 0.5f);
		TextWriter stdout = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try { Host.Step(0.1f); }
		finally { Console.SetOut(stdout); }
		Assert.Contains("Script should be attached to a ParticleSystem GameObject", log.ToString());
	}

	[Fact]
	public void ResetMakesANeutralTextureAndEachCopyOwnsItsTexture()
	{
		GameObject go = new GameObject("field");
		VelocityField2D f = go.AddComponent<VelocityField2D>();
		Texture2D old = f.velocityField;
		old.SetPixel(3, 3, Color.red);
		go.SendMessage("Reset");
		Texture2D t = f.velocityField;
		// Unity's overloaded == reports a destroyed texture as null, so this shows Reset destroyed
		// the old texture rather than repainting it.
		Assert.True(old == null);
		Assert.Equal(64, t.width);
		Assert.Equal(64, t.height);
		Assert.Equal(TextureWrapMode.Clamp, t.wrapMode);
		// The neutral colour (0.5, 0.5) decodes to zero velocity.
		for (int i = 0; i < 64; i++)
			for (int j = 0; j < 64; j++)
				Assert.Equal(new Color(0.5f, 0.5f, 0f), t.GetPixel(i, j));
		t.SetPixel(5, 5, Color.red);
		// Instantiate must give the copy its own texture holding the same pixels, so editing one
		// field never changes the other.
		VelocityField2D copy = ((GameObject)UnityEngine.Object.Instantiate(go)).GetComponent<VelocityField2D>();
		Assert.NotSame(t, copy.velocityField);
		Assert.Equal(Color.red, copy.velocityField.GetPixel(5, 5));
		UnityEngine.Object.Destroy(go);
		// Destroy takes effect only once a frame has run, hence the step before checking that the
		// original's texture died with it while the copy's lives on.
		Host.Step();
		Assert.True(t == null);
		Assert.True(copy.velocityField != null);
	}

	[Fact]
	public void SinksHoldPointsStrictlyInsideWithinTheFadeAndSourcesArePickedInside()
	{
		GameObject go = new GameObject("field");
		go.transform.localPosition = new Vector3(1, 2, 3);
		go.transform.localScale = new Vector3(2, 2, 1);
		VelocityField2D f = go.AddComponent<VelocityField2D>();
		f.sinks.Add(new Vector2(32, 20));
		f.sinkRadii.Add(8);
		// Maps a texture pixel (x, y) and a local depth z to world space, flipping y around row
		// 63.
		Func<float, float, float, bool> sink = (x, y, z) => f.LookupSinks(go.transform.TransformPoint(new Vector3(x / 64, (63 - y) / 64, z)));
		Assert.True(sink(39.5f, 20, 0));
		// The sink is at (32, 20) with radius 8: a point 7.5 px away is inside, one exactly 8 px
		// away is not, so the test is strictly less than the radius.
		Assert.False(sink(40, 20, 0));   // on the rim
		// Depth counts too: 0.1 off the plane is inside, while 0.3 on either side is outside.
		Assert.True(sink(32, 20, 0.1f));
		Assert.False(sink(32, 20, 0.3f));
		Assert.False(sink(32, 20, -0.3f));
		Assert.False(sink(5, 60, 0));
		// Rotating the field checks that source picking follows the full transform, not only
		// position and scale.
		go.transform.localRotation = Quaternion.Euler(0, 0, 30);
		f.sources.Add(new Vector2(10, 10));
		f.sourceRadii.Add(3);
		f.sources.Add(new Vector2(50, 40));
		f.sourceRadii.Add(5);
		int[] hits = new int[2];
		for (int n = 0; n < 200; n++)
		{
			Vector3 l = go.transform.InverseTransformPoint(f.PickSource());
			// Converts back from local space to pixels with y = 64 − 64·l.y; picks must lie on the
			// field plane (local z 0).
			Vector2 px = new Vector2(l.x * 64, 64 - l.y * 64);
			Assert.Equal(0f, l.z, 4);
			// A pick within 3 px of source 0 is credited to it; anything else must lie within
			// source 1's 5 px. The centres are 50 px apart, so the split cannot mix them up.
			int i = (px - f.sources[0]).magnitude <= 3.001f ? 0 : 1;
			Assert.True((px - f.sources[i]).magnitude <= f.sourceRadii[i] + 0.001f, px.ToString());
			hits[i]++;
		}
		// Over 200 picks, each source must be chosen at least once.
		Assert.All(hits, h => Assert.True(h > 0));
	}

	[Fact]
	public void GizmosDrawTheOutlineFadeBoxAndFeatures()
	{
		GameObject go = new GameObject("field");
		go.transform.localPosition = new Vector3(1, 0, 0);
		go.transform.localScale = new Vector3(2, 2, 1);
		VelocityField2D f = go.AddComponent<VelocityField2D>();
		f.sharpness = 2;
		f.solids.Add(new Rect(8, 8, 16, 8));
		f.sources.Add(new Vector2(16, 16));
		f.sourceRadii.Add(4);
		f.sinks.Add(new Vector2(48, 48));
		f.sinkRadii.Add(8);
		f.controlVectorPos.Add(new Vector2(32, 32));
		f.controlVectorVel.Add(new Vector2(8, 8));
		go.SendMessage("OnDrawGizmos");
		// With the field at (1, 0) and scaled 2, the outline runs through (1, 0), (1, 2), (3, 2)
		// and (3, 0), the corners of its unit square.
		Assert.Equal(new[] { 1f, 1f, 3f, 3f }, Gizmos.drawn.Select(d => d.from.x));
		Assert.Equal(new[] { 0f, 2f, 2f, 0f }, Gizmos.drawn.Select(d => d.from.y));
		Assert.All(Gizmos.drawn, d => Assert.Equal(Color.white, d.color));
		Gizmos.drawn.Clear();
		go.SendMessage("OnDrawGizmosSelected");
		var lines = Gizmos.drawn.Where(d => d.kind == "line").ToList();
		Assert.Equal(new Vector3(1, 0, 0), lines[0].from);
		Assert.Equal(4, lines.Count(d => d.color == Color.green));
		// The half-alpha blue lines form a 12-edge box. Each end, taken back to local space, has x
		// and y at −0.5 or 1.5 and z at ±0.5, so the box reaches half a unit past the square on
		// every side. Each edge changes one axis only.
		var box = lines.Where(d => d.color == new Color(0f, 0f, 1f, 0.5f)).ToList();
		Assert.Equal(12, box.Count);
		foreach (var d in box)
		{
			Vector3 a = go.transform.InverseTransformPoint(d.from), b = go.transform.InverseTransformPoint(d.to);
			foreach (Vector3 c in new[] { a, b })
				Assert.True(Mathf.Abs(c.z) == 0.5f && (c.x == -0.5f || c.x == 1.5f) && (c.y == -0.5f || c.y == 1.5f), c.ToString());
			Assert.Equal(1, (a.x != b.x ? 1 : 0) + (a.y != b.y ? 1 : 0) + (a.z != b.z ? 1 : 0));
		}
		// Solid Rect(8, 8, 16, 8) is centred on pixel (16, 12), which is local (0.25, 52/64) and
		// world (1.5, 1.625). cube.to holds its unscaled size, 16/64 by 8/64.
		var cube = Gizmos.drawn.Single(d => d.kind == "cube");
		Near(new Vector3(1.5f, 1.625f, 0), cube.from);
		Near(new Vector3(0.25f, 0.125f, 0), cube.to);
		// Source (16, 16) with radius 4 lands at (1.5, 1.5) with radius 4/64. Sink (48, 48) with
		// radius 8 lands at (1 + 0.75·2, 0.25·2) = (2.5, 0.5) with radius 8/64 and is drawn red.
		var spheres = Gizmos.drawn.Where(d => d.kind == "sphere").ToList();
		Assert.Equal(2, spheres.Count);
		Near(new Vector3(1.5f, 1.5f, 0), spheres[0].from);
		Assert.Equal(0.0625f, spheres[0].radius);
		Near(new Vector3(2.5f, 0.5f, 0), spheres[1].from);
		Assert.Equal(0.125f, spheres[1].radius);
		Assert.Equal(Color.red, new Color(spheres[1].color.r, spheres[1].color.g, spheres[1].color.b));
		// The control vector at pixel (32, 32) starts at world (2, 1). Its (8, 8) pixel velocity
		// ends 0.25 right and 0.25 down, because pixel y points down.
		var vec = lines.Where(d => d.color == new Color(1f, 1f, 1f, 0.7f)).ToList();
		Assert.Equal(3, vec.Count);
		Near(new Vector3(2, 1, 0), vec[0].from);
		Near(new Vector3(2.25f, 0.75f, 0), vec[0].to);
		// A disabled field draws nothing, whether selected or not.
		f.enabled = false;
		Gizmos.drawn.Clear();
		go.SendMessage("OnDrawGizmos");
		go.SendMessage("OnDrawGizmosSelected");
		Assert.Empty(Gizmos.drawn);
	}

	[Fact]
	public void AnimateVelocityScaleSwingsWithSine()
	{
		GameObject go = new GameObject("field");
		VelocityField2D f = go.AddComponent<VelocityField2D>();
		go.AddComponent<AnimateVelocityScale>().field = f;
		Host.Run(1f, 0.5f);
		// The scale follows 10 · sin(elapsed time), here after 1 s and then after 4 s in total.
		Assert.Equal(Mathf.Sin(1f) * 10f, f.velocityScale, 4);
		Host.Run(3f, 0.5f);
		Assert.Equal(Mathf.Sin(4f) * 10f, f.velocityScale, 4);
	}

	static LatticeBoltzmann Grid()
	{
		LatticeBoltzmann lb = new LatticeBoltzmann();
		lb.init(16, 16, 0.16f, 1.845e-6f);
		return lb;
	}

	/// <summary>
	/// Runs the given number of stream-then-collide rounds (none by default), then decodes each
	/// cell's velocity from red and green around 0.5, indexed [x, y].
	/// </summary>
	static Vector2[,] Flow(LatticeBoltzmann lb, int steps = 0)
	{
		for (int s = 0; s < steps; s++)
		{
			lb.stream();
			lb.collide();
		}
		Texture2D t = lb.velocities(new Texture2D(16, 16));
		Vector2[,] v = new Vector2[16, 16];
		for (int x = 0; x < 16; x++)
			for (int y = 0; y < 16; y++)
				v[x, y] = new Vector2(t.GetPixel(x, y).r - 0.5f, t.GetPixel(x, y).g - 0.5f);
		return v;
	}

	[Fact]
	public void LatticeStartsAtRestAndFlowsFromSourceToSink()
	{
		LatticeBoltzmann lb = Grid();
		Vector2[,] v = Flow(lb);
		for (int x = 0; x < 16; x++)
			for (int y = 0; y < 16; y++)
			{
				Assert.Equal(Vector2.zero, v[x, y]);
				Assert.True(lb.checkVelocity(x, y));
			}
		// After one step the source pushes outward on all four sides and the sink pulls inward,
		// while the source cell itself reads zero.
		lb.addSource(4, 8, 1.5f);
		lb.addSink(11, 8);
		v = Flow(lb, 1);
		Assert.Equal(Vector2.zero, v[4, 8]);
		Assert.True(v[6, 8].x > 0 && v[2, 8].x < 0 && v[4, 10].y > 0 && v[4, 6].y < 0);
		Assert.True(v[10, 8].x > 0 && v[12, 8].x < 0 && v[11, 9].y < 0 && v[11, 7].y > 0);
		// After 30 more steps, the flow midway at (8, 8) runs toward the sink, in +x.
		v = Flow(lb, 30);
		Assert.True(v[8, 8].x > 0);
		for (int x = 0; x < 16; x++)
			for (int y = 0; y < 16; y++)
				Assert.True(lb.checkVelocity(x, y));
	}

	[Fact]
	public void LatticeCallsChangeTheirCellsAndAWallBouncesBack()
	{
		LatticeBoltzmann lb = Grid();
		Vector2 u = new Vector2(0.1f, 0);
		// A solid cell reads zero whatever the order of calls: (8, 8) is made solid before
		// setVelocity reaches it, and (12, 12) after.
		lb.addSolid(8, 8);
		lb.setCellType(9, 8, Cell.TYPE_FIXED_VELOCITY, 0.5f);
		lb.addSource(7, 8);
		lb.setVelocity(8, 8, u, 2.5f);
		lb.setVelocity(1, 3, u, 1.5f);
		lb.setVelocity(12, 12, u, 0.5f);
		lb.addSolid(12, 12);
		lb.setCellType(8, 6, Cell.TYPE_SOLID, 0.5f);
		Vector2[,] v = Flow(lb);
		foreach (Vector2 p in new[] { v[7, 8], v[10, 8], v[8, 6], v[1, 3], v[2, 3] })
			Near(u, p);
		foreach (Vector2 p in new[] { v[8, 8], v[9, 8], v[11, 8], v[0, 3], v[12, 12] })
			Assert.Equal(Vector2.zero, p);
		lb = Grid();
		// A solid column at x = 10 spans the whole height. Flow set toward it at (9, 8) is
		// reversed after one step, and the wall cell reads zero.
		lb.addSolidLine(10, 0, 10, 15);
		lb.setVelocity(9, 8, u, 0.5f);
		// The pressure spot spreads outward like a source, checked after a second step.
		lb.setPressure(4, 8, 1f, 0.5f);
		v = Flow(lb, 1);
		Assert.True(v[9, 8].x < 0);
		Assert.Equal(Vector2.zero, v[10, 8]);
		v = Flow(lb, 1);
		Assert.True(v[5, 8].x > 0 && v[3, 8].x < 0 && v[4, 9].y > 0 && v[4, 7].y < 0);
	}
}
