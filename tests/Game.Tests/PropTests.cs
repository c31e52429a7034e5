/*
 * Tests the track props of level 3's race. Race builds and starts the race and keeps the bike's
 * controller and body in fields. Each test then makes a prop, activates it, and drives its trigger
 * or collision callbacks through Enter, Stay, Exit or SendMessage, using MotoBody or
 * PlayerCollider as the other collider. The results are checked on the bike's velocity, drag and
 * constraints, on Physics.gravity, or on the prop's own transform and children. Prop adds a
 * trigger box collider, which the trigger-driven props are made with; props driven only by
 * messages or time use Make alone.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The track's props acting on the bike in a race; the test plays the physics engine.</summary>
public class PropTests : World
{
	/// <summary>
	/// These fields are set only by Race, so every test calls it first.
	/// </summary>
	Motorcycle_Controller bike;
	Rigidbody body;

	void Race ()
	{
		Configs ();
		RacePrefabs (3);
		StartRace (3);
		Go ();
		bike = SceneManager.moto.GetComponent<Motorcycle_Controller> ();
		body = bike.body;
	}

	/// <summary>
	/// The BoxCollider is set as a trigger, so the prop reacts through trigger callbacks and not
	/// through solid collisions.
	/// </summary>
	static T Prop<T> (string name = null) where T : Component
	{
		T prop = Make<T> (name);
		prop.gameObject.AddComponent<BoxCollider> ().isTrigger = true;
		return prop;
	}

	[Fact]
	public void J16_PropsPushThrowAndLiftTheBike ()
	{
		Race ();
		// A fan of force 20 must lower the bike's forward (z) velocity while the bike is inside.
		// After Exit and SetEnable(false), a frame must leave the velocity exactly as it was.
		var fan = Prop<AirFan> ();
		fan.force = 20;
		fan.gameObject.SetActive (true);
		Enter (fan, MotoBody);
		Vector3 v = body.velocity;
		Frames ();
		Assert.True (body.velocity.z < v.z);
		Exit (fan, MotoBody);
		fan.SetEnable (false);
		v = body.velocity;
		Frames ();
		Assert.Equal (v, body.velocity);

		var rebound = Make<ReboundItem> ();
		rebound.gameObject.SetActive (true);
		// Starting from rest, a hit on the front wheel must set the forward velocity to exactly 3.
		body.velocity = Vector3.zero;
		rebound.SendMessage ("OnCollisionEnter", new Collision (bike.frontWheel.collider));
		Assert.Equal (3, body.velocity.z);

		var spring = Make<SpringBoard> ();
		// The springboard needs an Animator assigned. The collision only starts its animation, and
		// the upward push comes from the SpringJump message.
		spring.animator = spring.gameObject.AddComponent<Animator> ();
		spring.gameObject.SetActive (true);
		Enter (spring, MotoBody);
		spring.SendMessage ("OnCollisionEnter", new Collision (MotoBody));
		Assert.Equal ("SpringBoard", spring.animator.State);
		v = body.velocity;
		spring.SendMessage ("SpringJump");
		Assert.True (body.velocity.y > v.y);

		var ufo = Make<UFOItem> ();
		ufo.catcher = Child<UFOCatcher> (ufo.gameObject, "Catcher");
		ufo.spotlight.AddComponent<AudioSource> ();
		// The UFO is held 6 units above the bike with moveSpeed 0. Its 0.5 s interval passes
		// within the 0.6 s run, so the catch happens.
		ufo.transform.position = new Vector3 (0, 6, body.position.z);
		ufo.moveSpeed = 0;
		ufo.interval = 0.5f;
		ufo.gameObject.SetActive (true);
		Enter (ufo.catcher, MotoBody);
		Engine.Run (0.6f);
		Assert.True (ufo.spotlight.activeSelf);
		Assert.True (ufo.catcher.isHijacked);
		Assert.True (body.drag > 5);
		v = body.velocity;
		Frames ();
		Assert.True (body.velocity.y > v.y);
		// The loop waits up to 350 frames for the release, and the checks after it fail if the UFO
		// never lets go.
		for (int i = 0; i < 350; i++) { Frames (); if (!ufo.catcher.isHijacked) break; }
		Assert.False (ufo.catcher.isHijacked);
		Assert.False (ufo.spotlight.activeSelf);
		AssertNoErrors ();
	}

	[Fact]
	public void J16_ZonesChangeGravityLoopsLanesAndControl ()
	{
		Race ();
		var zone = Prop<ChangeGravity> ();
		zone.gravity = new Vector3 (0, 5, 0);
		zone.gameObject.SetActive (true);
		Frames ();
		// The gravity is read after a frame, so Exit must restore this value and not the zone's.
		Vector3 normal = Physics.gravity;
		Enter (zone, PlayerCollider);
		Assert.Equal (new Vector3 (0, 5, 0), Physics.gravity);
		Exit (zone, PlayerCollider);
		Assert.Equal (normal, Physics.gravity);

		var noControl = Prop<DisableMotoControl> ();
		noControl.gameObject.SetActive (true);
		Enter (noControl, MotoBody);
		Assert.False (bike.enableControl);
		Exit (noControl, MotoBody);
		Assert.True (bike.enableControl);

		var loop = Prop<CircleItem> ();
		loop.gameObject.SetActive (true);
		Enter (loop, MotoBody);
		// Entering the loop leaves only the Y and Z rotations frozen. Staying in it must change
		// the velocity.
		Assert.Equal (RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ, body.constraints);
		Vector3 v = body.velocity;
		Stay (loop, MotoBody);
		Assert.NotEqual (v, body.velocity);
		Exit (loop, MotoBody);

		var lane = Prop<ReviseMotoPath> ();
		lane.revisingPath = ReviseMotoPath.RevisingPath.Right;
		lane.gameObject.SetActive (true);
		// The X position is frozen before entering, so the check after Enter shows the lane prop
		// frees it.
		body.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
		Enter (lane, MotoBody);
		Assert.Equal (RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ, body.constraints);
		// Forty steps of 0.25 move the front wheel 10 units forward. Over them, the body and the
		// rear wheel must reach x = 5, and the X freeze must come back.
		for (int i = 0; i < 40; i++) {
			bike.frontWheel.localPosition += new Vector3 (0, 0, 0.25f);
			Stay (lane, MotoBody);
		}
		Assert.Equal (5, body.transform.localPosition.x, 3);
		Assert.Equal (5, bike.rearWheel.localPosition.x, 3);
		Assert.True ((body.constraints & RigidbodyConstraints.FreezePositionX) != 0);
		AssertNoErrors ();
	}

	[Fact]
	public void J16_TrackPiecesMoveSwingTurnAndFollowTheBike ()
	{
		Race ();
		var mover = Make<MovingItem> (fill: false);
		mover.position = new Vector3 (0, 0, 20);
		mover.duration = 2;
		mover.gameObject.SetActive (true);
		var lift = Make<MovingItem> (fill: false);
		lift.position = new Vector3 (0, 0, 20);
		lift.duration = 2;
		lift.runOnTrigger = true;
		lift.gameObject.SetActive (true);
		var spinner = Make<MoveRotate> ();
		spinner.gameObject.SetActive (true);
		var pendulum = Make<Pendulum> (fill: false);
		pendulum.direction = Pendulum.Direction.Z;
		pendulum.period = 4;
		pendulum.gameObject.SetActive (true);
		var rotator = Make<RotateItem> (fill: false);
		rotator.direction = RotateItem.Direction.Y;
		rotator.period = 4;
		rotator.gameObject.SetActive (true);
		var crane = Prop<CraneMove> ();
		crane.moveDistance = 6;
		crane.moveTime = 1;
		crane.gameObject.SetActive (true);
		var turret = Make<LockObject> ();
		turret.transform.position = body.position - new Vector3 (0, 0, 5);
		turret.gameObject.SetActive (true);

		// The expected values are worked out from the level time t. With t near 1, the eased mover
		// gives 20·(1 − cos(π/2))/2 = 10, the pendulum gives sin(π/2)·30 = 30°, and the rotator,
		// at 360° per 4 s period, gives 90°.
		float start = Time.timeSinceLevelLoad;
		Engine.Run (1);
		float t = Time.timeSinceLevelLoad;
		Assert.Equal (20 * (1 - Mathf.Cos (Mathf.PI * t / 2)) / 2, mover.transform.localPosition.z, 1);
		Assert.Equal (20, spinner.transform.localEulerAngles.y, 0);
		Assert.Equal (Mathf.Repeat (Mathf.Sin (t * 2 * Mathf.PI / 4) * 30, 360), pendulum.transform.localEulerAngles.z, 0);
		Assert.Equal (Mathf.Repeat (90 * t, 360), rotator.transform.localEulerAngles.y, 0);
		// The turret starts 5 units behind the bike and must have turned more than 90° from
		// identity.
		Assert.True (Quaternion.Angle (Quaternion.identity, turret.transform.rotation) > 90);

		// With moveDistance 6 and moveTime 1, one entry moves the crane to z = −6 within 1.1 s. A
		// second entry must leave it there.
		Enter (crane, PlayerCollider);
		Engine.Run (1.1f);
		Assert.Equal (-6, crane.transform.localPosition.z, 3);
		Enter (crane, PlayerCollider);
		Engine.Run (1.1f);
		Assert.Equal (-6, crane.transform.localPosition.z, 3);

		// A lift started by the bike moves from its start, however long the level has run.
		Assert.Equal (0, lift.transform.localPosition.z);
		Enter (lift, MotoBody);
		Frames ();
		// Although the level has run for several seconds, the lift is still near 0 a frame after
		// the bike enters. One second later it reaches 10, halfway along its 2 s path by the same
		// easing.
		Assert.Equal (0, lift.transform.localPosition.z, 0);
		Engine.Run (1);
		Assert.Equal (10, lift.transform.localPosition.z, 0);
		AssertNoErrors ();
	}

	[Fact]
	public void J16_DoorsDropsBlastsAndHiddenPiecesReactToTheBike ()
	{
		Race ();
		var door = Prop<DoubleDoor> ();
		door.gameObject.SetActive (true);
		// Entering opens door2 to 90° within 0.3 s, and leaving brings door1 back to its rest
		// rotation.
		Enter (door, MotoBody);
		Engine.Run (0.3f);
		Assert.Equal (90, door.door2.localEulerAngles.y, 1);
		Exit (door, MotoBody);
		Engine.Run (0.3f);
		Assert.Equal (0, Quaternion.Angle (Quaternion.identity, door.door1.localRotation), 1);

		var drop = Prop<DropOnEnter> ();
		drop.objects = new[] { Child<Rigidbody> (drop.gameObject, "Rock").gameObject };
		drop.gameObject.SetActive (true);
		// After one frame the rock must be kinematic, and the player's entry must hand it to
		// physics with gravity.
		Frames ();
		Assert.True (drop.objects [0].rigidbody.isKinematic);
		Enter (drop, PlayerCollider);
		Assert.False (drop.objects [0].rigidbody.isKinematic);
		Assert.True (drop.objects [0].rigidbody.useGravity);

		var slab = new GameObject ("Slab", typeof(Rigidbody));
		slab.AddComponent<DropOnHit> ();
		// DropOnHit makes the slab kinematic as soon as it is added, and a hit from the bike frees
		// it.
		Assert.True (slab.rigidbody.isKinematic);
		slab.SendMessage ("OnCollisionEnter", new Collision (MotoBody));
		Assert.False (slab.rigidbody.isKinematic);

		var bomb = Prop<Explode> ();
		// A pow of 3 scales the bomb object to (3, 3, 3) on the first entry. A second entry
		// destroys it one frame later.
		bomb.pow = 3;
		bomb.gameObject.SetActive (true);
		Enter (bomb, PlayerCollider);
		Assert.Equal (new Vector3 (3, 3, 3), bomb.bombObject.localScale);
		Enter (bomb, PlayerCollider);
		Frames ();
		Assert.True (bomb.bombObject == null);

		var hidden = Prop<ActiveOnEnter> ();
		hidden.objects = new[] { Child (hidden.gameObject, "Bridge") };
		hidden.gameObject.SetActive (true);
		Frames ();
		Assert.False (hidden.objects [0].activeSelf);
		Enter (hidden, PlayerCollider);
		Assert.True (hidden.objects [0].activeSelf);

		// The tip is placed under the scene's Anchor object. Two entries must leave one child and
		// a disabled collider, so the tip shows only once.
		GameObject anchor = GameObject.Find ("Anchor");
		var tip = Prop<DisplaySkillTipTrigger> ();
		tip.gameObject.SetActive (true);
		Frames ();
		Enter (tip, PlayerCollider);
		Enter (tip, PlayerCollider);
		Assert.Equal (1, anchor.transform.childCount);
		Assert.False (tip.collider.enabled);
		// The one error: Explode's SpawnRing message, which no script receives (Unity logs it too).
		Assert.StartsWith ("SendMessage SpawnRing has no receiver!", Assert.Single (Engine.Errors));
	}

	[Fact]
	public void Movers_EndActionsLoopStopRestartOrDisappear ()
	{
		Race ();
		// Each pusher moves forward over a distance of 2 and does not wait to be seen.
		ForceItem Pusher (ForceItem.EndAction end)
		{
			var f = Make<ForceItem> (fill: false);
			f.gameObject.AddComponent<Rigidbody> ();
			f.runOnVisible = false;
			f.direction = Vector3.forward;
			f.distance = 2;
			f.endAction = end;
			f.gameObject.SetActive (true);
			return f;
		}
		ForceItem loop = Pusher (ForceItem.EndAction.Loop), stop = Pusher (ForceItem.EndAction.Stop),
			restart = Pusher (ForceItem.EndAction.Restart), vanish = Pusher (ForceItem.EndAction.Disappear);
		// Placing all four pushers at z 2.5, past their distance of 2, triggers each end action on
		// the next frame. Loop reverses, Stop disables the script, Restart returns to 0, and
		// Disappear deactivates the object.
		foreach (ForceItem f in new[] { loop, stop, restart, vanish }) f.transform.position = new Vector3 (0, 0, 2.5f);
		Frames ();
		Assert.True (loop.rigidbody.velocity.z < 0);
		Assert.False (stop.enabled);
		Assert.Equal (0, restart.transform.position.z, 3);
		Assert.False (vanish.gameObject.activeSelf);
		// Each restart starts again from rest.
		Frames (20);
		restart.transform.position = new Vector3 (0, 0, 2.5f);
		Frames ();
		// A velocity of 0.01 one frame after the restart shows the pusher starts again from rest.
		Assert.Equal (0.01f, restart.rigidbody.velocity.z, 3);

		var roller = Make<RollingItem> (fill: false);
		roller.gameObject.AddComponent<Rigidbody> ();
		roller.runOnTrigger = true;
		roller.gameObject.SetActive (true);
		Frames ();
		Assert.Equal (Vector3.zero, roller.rigidbody.angularVelocity);
		// The roller ignores the player collider and starts only when the bike body enters,
		// spinning at −0.1 about x.
		Enter (roller, PlayerCollider);
		Frames ();
		Assert.Equal (Vector3.zero, roller.rigidbody.angularVelocity);
		Enter (roller, MotoBody);
		Frames ();
		Assert.Equal (-0.1f, roller.rigidbody.angularVelocity.x, 3);
		AssertNoErrors ();
	}
}
