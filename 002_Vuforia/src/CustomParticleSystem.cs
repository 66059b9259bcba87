using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This script represents a basic particle controller that makes use of the "VelocityField2D" scripts
/// to drive the acceleration. Perticle groups can be positioned in the editor and the velocity field
/// drives the forces that act on the particles. As particles pass through vector fields their velocity
/// is updated accordingly.
/// </summary>
[ExecuteInEditMode]
public class CustomParticleSystem : MonoBehaviour 
{
	ParticleEmitter emitter = null;
	public bool emitFromSources = false;
	private float newParticlesToEmitFrac = 0;
	public float sinkEnergyDrainFactor = 0.5f;

	public void Update()
	{
		emitter = gameObject.GetComponent<ParticleEmitter>();
		if(emitter == null) {
			Debug.Log("Script should be attached to a ParticleSystem GameObject");
			return;
		}
		emitter.emit = false;
		// In the editor, deltaTime is not meaningful outside play mode, so the fixed step is used
		// instead.
		float timestep = Application.isPlaying ? Time.deltaTime : Time.fixedDeltaTime;
		float emitRate = Random.Range(emitter.minEmission, emitter.maxEmission);
		// The fractional remainder carries over between frames, so low rates still emit. For
		// example, 0.3 per frame gives 0, 0, 0, then 1 on the fourth frame.
		float newParticlesToEmit = timestep * emitRate + newParticlesToEmitFrac;
		int newParticlesThisFrame = Mathf.FloorToInt(newParticlesToEmit);
		newParticlesToEmitFrac = newParticlesToEmit - newParticlesThisFrame;
		emitter.Emit(newParticlesThisFrame);
		Particle[] particles = emitter.particles;
		for(int i = 0; i < particles.Length; i++) {
			// Energy above startEnergy is taken as the sign of a newly emitted particle, so the
			// position is set from a source only once.
			if(emitFromSources && particles[i].energy > particles[i].startEnergy) {  //  Only set the position on particle creation not every frame!
				VelocityField2D[] fields = gameObject.GetComponentsInChildren<VelocityField2D>();  //  Aggregate all child fields into one behaviour.
				List<VelocityField2D> enabledFields = new List<VelocityField2D>();
				foreach(VelocityField2D vField in fields) if(vField.enabled && vField.sources.Count > 0) enabledFields.Add(vField);
				if(enabledFields.Count > 0) {
					VelocityField2D field = enabledFields[Random.Range(0, enabledFields.Count)];
					particles[i].position = field.PickSource();
				}
			}

			particles[i].velocity = LookupVelocity(particles[i].position);
			// Inside a sink, energy shrinks by the drain factor every frame, so with 0.5 it halves
			// each frame.
			particles[i].energy = LookupSinks(particles[i].position) ? particles[i].energy*sinkEnergyDrainFactor : particles[i].energy;
		}
		emitter.particles = particles;
	}

	public bool LookupSinks(Vector3 pos)
	{
		VelocityField2D[] fields = gameObject.GetComponentsInChildren<VelocityField2D>();
		foreach(VelocityField2D vField in fields) {
			if(!vField.enabled) continue;
			if(vField.LookupSinks(pos)) return true;
		}
		return false;
	}

	public Vector3 LookupVelocity(Vector3 pos)
	{
		Vector3 totalVelocity = Vector3.zero;
		float totalMask = 0;
		VelocityField2D[] fields = gameObject.GetComponentsInChildren<VelocityField2D>();
		foreach(VelocityField2D vField in fields) {
			if(!vField.enabled || vField.velocityField == null) continue;

			Transform tr = vField.transform;
			Vector3 transformedPos = tr.InverseTransformPoint(pos);
			Color fieldVelocity = vField.velocityField.GetPixelBilinear(transformedPos.x, transformedPos.y);
			float sharp = vField.sharpness;
			// The mask is 1 inside the 0..1 field square and falls off linearly with sharpness
			// outside it. With sharpness 2 at x = -0.25, the mask is 0.5.
			float maskX = Mathf.Min(Mathf.Min(1, sharp*transformedPos.x+1), -sharp*transformedPos.x+(sharp+1));
			float maskY = Mathf.Min(Mathf.Min(1, sharp*transformedPos.y+1), -sharp*transformedPos.y+(sharp+1));
			// On z the mask is 1 only at z = 0 and falls off on both sides.
			float maskZ = Mathf.Min(Mathf.Min(1, sharp*transformedPos.z+1), -sharp*transformedPos.z+1);
			float mask = Mathf.Max(0, Mathf.Min(Mathf.Min(maskX, maskY), maskZ));
			totalMask += mask;
			totalVelocity += tr.TransformDirection(new Vector3(fieldVelocity.r-0.5f, fieldVelocity.g-0.5f, 0) * mask * vField.velocityScale);
		}
		// Dividing by the summed masks averages overlapping fields. Where no field covers the
		// point, the result is zero velocity.
		if(totalMask > 0) return totalVelocity / totalMask;
		else return totalVelocity;
	}
}
