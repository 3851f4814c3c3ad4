/*
 * Builds single level pieces from bare GameObjects and checks each one's effect against the value
 * it should compute. Piece names and places an object, Add attaches a component by type, and Box
 * gives it a sized trigger or solid collider; frames are then run. Everything happens in one arena
 * test, and objects from earlier sections are not removed before later ones run.
 */
using UnityEngine;
using Xunit;

public class ScenePieceTests
{
	static GameObject Piece(string name, Vector3 position)
	{
		GameObject go = new GameObject(name);
		go.transform.position = position;
		return go;
	}

	static T Add<T>(GameObject go) where T : Component { return (T)go.AddComponent(typeof(T)); }

	static BoxCollider Box(GameObject go, Vector3 size, bool trigger)
	{
		BoxCollider b = Add<BoxCollider>(go);
		b.size = size;
		b.isTrigger = trigger;
		return b;
	}

	[Fact]
	public void ThePiecesLevelsAreMadeOfDoWhatTheyCompute()
	{
		Arena.Quiet();
		// A door opens for a robot and closes after it has gone.
		GameObject door = Piece("Door", new Vector3(10, 1, 10));
		Box(door, new Vector3(2, 2, 2), true);
		GameObject blocker = Piece("DoorBlocker", door.transform.position);
		blocker.transform.parent = door.transform;
		Animation doorAnimation = Add<Animation>(Piece("Panel", door.transform.position));
		doorAnimation.transform.parent = door.transform;
		Engine.AddState(doorAnimation, "open", 1);
		Add<OpenDoor>(door);
		GameObject robot = Piece("Robot", new Vector3(10, 1, 10));
		robot.tag = "Enemy";
		Box(robot, Vector3.one, false);
		// The Enemy-tagged box inside the door's trigger opens the door: the blocker is switched
		// off and "open" plays forward at speed 2.
		Engine.Seconds(0.1f);
		Assert.False(blocker.active);
		Assert.Equal(2, doorAnimation["open"].speed);
		robot.transform.position = new Vector3(-10, 1, -10);
		// Once the robot is moved away and no longer overlaps, the door closes: the blocker comes
		// back on and the animation runs backwards at -2.
		Engine.Seconds(1.2f);
		Assert.True(blocker.active);
		Assert.Equal(-2, doorAnimation["open"].speed);

		// A pad takes the level's colour and flashes green while touched, with its sound.
		GameObject pad = Piece("Pad", Arena.player.transform.position);
		Renderer padRenderer = Add<Renderer>(pad);
		padRenderer.material = new Material(new Shader());
		Add<AudioSource>(pad).clip = Engine.Clip("pad", 1);
		Box(pad, new Vector3(2, 2, 2), true);
		Add<ColorMatChanger>(pad);
		Add<SetColorFromLevel>(pad);
		// Placed on the player, the pad is touched at once; within three frames it leans green and
		// plays its clip.
		Engine.Frames(3);
		Assert.True(padRenderer.material.color.g > padRenderer.material.color.r);
		Assert.True(pad.audio.isPlaying);
		pad.transform.position = new Vector3(-15, 1, -15);
		Engine.Seconds(1.5f);
		// After 1.5 seconds away from the player, the pad is back to the level's colour.
		Assert.Equal(Globals.currentLevel.color, padRenderer.material.color);

		// A falling crate knocks with a sound that fits the blow.
		GameObject crate = Piece("Crate", new Vector3(5, 3, -5));
		Box(crate, Vector3.one, false);
		Add<Rigidbody>(crate);
		AudioSource knock = Add<AudioSource>(crate);
		knock.clip = Engine.Clip("knock", 1);
		Add<HitSound>(crate);
		Engine.Seconds(1);
		Assert.True(knock.isPlaying);
		Assert.Equal(1, knock.volume);

		// Jitter stays within its range; pulsing, bobbing, spinning and facing the camera move as computed.
		GameObject jitter = Piece("Jitter", new Vector3(3, 3, 3));
		Add<Jitter>(jitter);
		GameObject pulse = Piece("Pulse", Vector3.zero);
		Add<PulseSize>(pulse);
		GameObject bob = Piece("Bob", new Vector3(-3, 0, 0));
		Add<RotateAndBob>(bob);
		GameObject spin = Piece("Spin", new Vector3(-6, 0, 0));
		Add<SpinCircularPath>(spin);
		GameObject sign = Piece("Sign", new Vector3(0, 2, 5));
		Add<LookAtCamera>(sign);
		Engine.Seconds(0.5f);
		Assert.InRange(jitter.transform.position.x, 2.9f, 3.1f);
		Assert.InRange(jitter.transform.position.y, 2.9f, 3.1f);
		// Jitter moves only x and y, each within 0.1 of its start, while z stays exactly 3.
		Assert.Equal(3, jitter.transform.position.z);
		float pulseScale = 1 + Mathf.Sin(Time.time / 1.1f) * 0.3f;
		Assert.Equal(pulseScale, pulse.transform.localScale.x, 3);
		// Bobbing follows real time since startup and spinning follows scaled Time.time; both
		// heights are sin(t / 0.5) + 0.5.
		Assert.Equal(Mathf.Sin(Time.realtimeSinceStartup / 0.5f) + 0.5f, bob.transform.position.y, 2);
		Assert.Equal(Mathf.Sin(Time.time / 0.5f) + 0.5f, spin.transform.position.y, 2);
		Vector3 toCamera = (Camera.main.transform.position - sign.transform.position).normalized;
		// The sign's -right axis, not its forward, must point at the camera.
		Assert.True(Vector3.Dot(-sign.transform.right, toCamera) > 0.99f);

		// Particle clouds keep one particle per trail point on their circles.
		GameObject cloud = Piece("Cloud", Vector3.zero);
		ParticleEmitter cloudEmitter = Add<ParticleEmitter>(cloud);
		cloudEmitter.emit = false;
		SpinningParticleCloud spinning = Add<SpinningParticleCloud>(cloud);
		spinning.radius = new Range(2, 2);
		spinning.amount = 3;
		spinning.trailLength = 4;
		GameObject spiral = Piece("Spiral", Vector3.zero);
		ParticleEmitter spiralEmitter = Add<ParticleEmitter>(spiral);
		spiralEmitter.emit = false;
		SpiralParticleCloud spiralling = Add<SpiralParticleCloud>(spiral);
		spiralling.amount = 2;
		spiralling.trailLength = 5;
		Engine.Seconds(0.5f);
		// Each cloud keeps amount × trailLength particles: 3 × 4 = 12 here and 2 × 5 = 10 for the
		// spiral. Range(2, 2) puts every cloud particle exactly 2 from the centre.
		Assert.Equal(12, cloudEmitter.particleCount);
		Assert.All(cloudEmitter.particles, p => Assert.Equal(2, p.position.magnitude, 3));
		Assert.Equal(10, spiralEmitter.particleCount);

		// A skinned mesh follows its bone.
		GameObject skinned = Piece("Skinned", Vector3.zero);
		SkinnedMeshRenderer skin = Add<SkinnedMeshRenderer>(skinned);
		skin.sharedMesh = new Mesh();
		skin.sharedMesh.vertices = new[] { new Vector3(1, 0, 0) };
		skin.sharedMesh.normals = new[] { new Vector3(1, 0, 0) };
		skin.sharedMesh.boneWeights = new BoneWeight[1];
		skin.sharedMesh.boneWeights[0].weight0 = 1;
		skin.sharedMesh.bindposes = new[] { Matrix4x4.identity };
		GameObject bone = Piece("Bone", new Vector3(1, 2, 3));
		bone.transform.rotation = Quaternion.Euler(0, 90, 0);
		skin.bones = new[] { bone.transform };
		SkinnedMesh skinnedMesh = Add<SkinnedMesh>(skinned);
		Engine.Frames(2);
		// With an identity bind pose and full weight, the vertex (1, 0, 0) is turned 90° about y
		// to (0, 0, -1), then moved by the bone's (1, 2, 3) to (1, 2, 2). The normal is only
		// turned, not moved.
		Assert.Equal(new Vector3(1, 2, 2), skinnedMesh.vertices[0]);
		Assert.Equal(new Vector3(0, 0, -1), skinnedMesh.normals[0]);

		// A piece that turns physical after its delay, flies off and goes.
		GameObject debris = Piece("Debris", new Vector3(8, 1, 8));
		Add<Rigidbody>(debris).isKinematic = true;
		DelayKinematic delayed = Add<DelayKinematic>(debris);
		delayed.delay = 0.5f;
		Engine.Seconds(0.4f);
		// The piece is still kinematic at 0.4 seconds, so it has not moved; past the 0.5 delay it
		// moves, and by 1.9 seconds it has been destroyed.
		Assert.Equal(new Vector3(8, 1, 8), debris.transform.position);
		Engine.Seconds(0.5f);
		Assert.NotEqual(new Vector3(8, 1, 8), debris.transform.position);
		Engine.Seconds(1);
		Assert.False(debris);

		// A smooth follower closes in on its target.
		SmoothFollower follower = new SmoothFollower(0.1f);
		for (int i = 0; i < 120; i++) follower.Update(new Vector3(4, 0, 0), Time.deltaTime);
		// A follower built with 0.1 and updated 120 times towards x = 4 must land within 0.2 of
		// it.
		Assert.InRange(follower.GetPosition().x, 3.8f, 4.2f);

		// Draw areas map canvas points into their box, through the camera or a matrix.
		DrawArea3D area3D = new DrawArea3D(Vector3.zero, new Vector3(2, 4, 0), Matrix4x4.TRS(new Vector3(10, 0, 0), Quaternion.identity, Vector3.one));
		area3D.canvasMax = new Vector3(1, 1, 0);
		// Canvas point (0.5, 0.5) on a 0-to-1 canvas is halfway across the (2, 4) box, giving (1,
		// 2, 0); the matrix then adds (10, 0, 0) to give (11, 2, 0).
		Assert.Equal(new Vector3(11, 2, 0), area3D.Point(new Vector3(0.5f, 0.5f, 0)));
		DrawArea area = new DrawArea(Vector3.zero, new Vector3(Screen.width, Screen.height, 0));
		area.canvasMax = new Vector3(1, 1, 0);
		Camera camera = Camera.main;
		Vector3 centre = area.Point(new Vector3(0.5f, 0.5f, 0));
		// Without a matrix, the screen-sized area maps through the camera: the canvas centre lies
		// 1.1 near-clip distances in front of it, at viewport x 0.5.
		Assert.Equal(camera.nearClipPlane * 1.1f, Vector3.Dot(centre - camera.transform.position, camera.transform.forward), 3);
		Assert.Equal(0.5f, camera.WorldToViewportPoint(centre).x, 3);

		// A repeller pushes the player along its forward.
		GameObject repeller = Piece("Repeller", new Vector3(0, 1, 0));
		Box(repeller, new Vector3(2, 2, 2), true);
		Add<CharacterRepeller>(repeller);
		Engine.Frames(3);
		Object.Destroy(repeller);
		Engine.Frame();
		// Three frames inside the repeller's trigger must leave the player beyond z = 1, even
		// after the repeller is gone.
		Assert.True(Arena.player.transform.position.z > 1);
	}
}
