// Stand-in for the Unity engine (UnityEngine): 2D physics, bodies with a simple integration step, colliders, host-delivered contacts, joints, layers.
using System;
using System.Collections.Generic;

namespace UnityEngine {
  public enum RigidbodyType2D { Dynamic, Kinematic, Static }
  public enum ForceMode2D { Force, Impulse }

  public sealed class Rigidbody2D : Component, IHostPhysics {
    public Vector2 velocity { get; set; }
    public float angularVelocity { get; set; }
    public float mass { get; set; } = 1;
    float _inertia;
    public float inertia { get => _inertia > 0 ? _inertia : mass / 6; set => _inertia = value; }
    public float gravityScale { get; set; } = 1;
    public float drag { get; set; }
    public float angularDrag { get; set; } = 0.05f;
    public RigidbodyType2D bodyType { get; set; }
    public bool isKinematic {
      get => bodyType == RigidbodyType2D.Kinematic;
      set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic;
    }
    public bool simulated { get; set; } = true;
    [NonSerialized] Vector2 force;
    [NonSerialized] float torque;
    [NonSerialized] internal readonly List<GameObject> touching = new List<GameObject>();

    public Vector2 position {
      get => transform.position;
      set => transform.position = new Vector3(value.x, value.y, transform.position.z);
    }
    public float rotation { get => transform.eulerAngles.z; set => transform.eulerAngles = new Vector3(0, 0, value); }
    public void MovePosition(Vector2 p) => position = p;
    public void MoveRotation(float angle) => rotation = angle;
    public void AddForce(Vector2 f, ForceMode2D mode = ForceMode2D.Force) {
      if (mode == ForceMode2D.Impulse) velocity += f / mass; else force += f;
    }
    public void AddTorque(float t, ForceMode2D mode = ForceMode2D.Force) {
      if (mode == ForceMode2D.Impulse) angularVelocity += t / inertia * Mathf.Rad2Deg; else torque += t;
    }
    public bool IsTouchingLayers(int layerMask = -1) {
      touching.RemoveAll(g => !g);
      return touching.Exists(g => ((1 << g.layer) & layerMask) != 0);
    }
    internal bool dynamic => simulated && bodyType == RigidbodyType2D.Dynamic;

    // Dynamic bodies take gravity, forces and drag; a body under another moving body is carried by it and only spins.
    void IHostPhysics.hostPhysicsStep(float dt) {
      if (dynamic) {
        velocity = (velocity + (Physics2D.gravity * gravityScale + force / mass) * dt) / (1 + drag * dt);
        angularVelocity = (angularVelocity + torque / inertia * Mathf.Rad2Deg * dt) / (1 + angularDrag * dt);
      }
      force = Vector2.zero;
      torque = 0;
      if (!simulated || bodyType == RigidbodyType2D.Static) return;
      var carrier = transform.parent ? transform.parent.GetComponentInParent<Rigidbody2D>() : null;
      if (carrier && carrier.simulated && carrier.bodyType != RigidbodyType2D.Static) velocity = carrier.velocity;
      else position += velocity * dt;
      if (angularVelocity != 0) rotation += angularVelocity * dt;
    }
  }

  public sealed class PhysicsMaterial2D : Object {
    public float friction { get; set; } = 0.4f;
    public float bounciness { get; set; }
  }

  public class Collider2D : Behaviour {
    public bool isTrigger { get; set; }
    public PhysicsMaterial2D sharedMaterial { get; set; }
    public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
  }
  public sealed class BoxCollider2D : Collider2D {}
  public sealed class CircleCollider2D : Collider2D {}

  public struct ContactPoint2D {
    public Vector2 point { get; internal set; }
    public Vector2 normal { get; internal set; }
    public Collider2D collider { get; internal set; }
    public Collider2D otherCollider { get; internal set; }
  }

  // What `self` is told about touching `other`; the normal points from other towards self.
  public class Collision2D {
    public GameObject gameObject { get; }
    public Collider2D collider { get; }
    public Collider2D otherCollider { get; }
    public Rigidbody2D rigidbody { get; }
    public Rigidbody2D otherRigidbody { get; }
    public Vector2 relativeVelocity { get; }
    public ContactPoint2D[] contacts { get; }
    public Transform transform => gameObject.transform;
    public int contactCount => contacts.Length;
    public ContactPoint2D GetContact(int i) => contacts[i];

    public Collision2D(GameObject self, GameObject other, Vector2 normal) {
      gameObject = other;
      collider = other.GetComponent<Collider2D>();
      otherCollider = self.GetComponent<Collider2D>();
      rigidbody = other.GetComponentInParent<Rigidbody2D>();
      otherRigidbody = self.GetComponentInParent<Rigidbody2D>();
      relativeVelocity = (rigidbody ? rigidbody.velocity : Vector2.zero) - (otherRigidbody ? otherRigidbody.velocity : Vector2.zero);
      contacts = new[] { new ContactPoint2D {
        point = (Vector2) (self.transform.position + other.transform.position) / 2, normal = normal,
        collider = collider, otherCollider = otherCollider
      } };
    }
  }

  public struct JointMotor2D {
    public float motorSpeed { get; set; }
    public float maxMotorTorque { get; set; }
  }

  public abstract class Joint2D : Behaviour {
    public Rigidbody2D connectedBody { get; set; }
    public Rigidbody2D attachedRigidbody => GetComponent<Rigidbody2D>();
  }
  public abstract class AnchoredJoint2D : Joint2D {
    public Vector2 anchor { get; set; }
    public Vector2 connectedAnchor { get; set; }
  }

  // The motor turns the body relative to the connected body towards motorSpeed (deg/s), within maxMotorTorque.
  public sealed class HingeJoint2D : AnchoredJoint2D, IHostPhysics {
    public bool useMotor { get; set; }
    public JointMotor2D motor { get; set; }
    public float jointSpeed =>
      (attachedRigidbody ? attachedRigidbody.angularVelocity : 0) - (connectedBody ? connectedBody.angularVelocity : 0);

    static float inverseInertia(Rigidbody2D b) => b && b.dynamic ? 1 / b.inertia : 0;
    void IHostPhysics.hostPhysicsStep(float dt) {
      if (!useMotor || !isActiveAndEnabled) return;
      var a = attachedRigidbody;
      float ia = inverseInertia(a), ib = inverseInertia(connectedBody);
      if (ia + ib == 0) return;
      var max = motor.maxMotorTorque * dt * (ia + ib) * Mathf.Rad2Deg;
      var impulse = Mathf.Clamp(motor.motorSpeed - jointSpeed, -max, max) / (ia + ib);
      if (ia > 0) a.angularVelocity += impulse * ia;
      if (ib > 0) connectedBody.angularVelocity -= impulse * ib;
    }
  }

  public struct RaycastHit2D {
    public Collider2D collider { get; }
    public Vector2 point { get; }
    public Vector2 normal { get; }
    public float distance { get; }
    public Transform transform => collider ? collider.transform : null;
    public static implicit operator bool(RaycastHit2D hit) => hit.collider;
  }

  // No collision detection: queries find nothing; contacts come from the host.
  public static class Physics2D {
    public static Vector2 gravity { get; set; } = new Vector2(0, -9.81f);
    public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -5) => default;
    public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = -5) => null;
  }

  public struct LayerMask {
    int mask;
    public int value { get => mask; set => mask = value; }
    public static implicit operator int(LayerMask m) => m.mask;
    public static implicit operator LayerMask(int m) => new LayerMask { mask = m };
    // Stand-in only: the project's layer names, set by the host.
    public static readonly string[] layerNames = new string[32];
    static LayerMask() => new[] { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" }.CopyTo(layerNames, 0);
    public static string LayerToName(int layer) => layer >= 0 && layer < 32 ? layerNames[layer] ?? "" : "";
    public static int NameToLayer(string name) => string.IsNullOrEmpty(name) ? -1 : System.Array.IndexOf(layerNames, name);
    public static int GetMask(params string[] names) {
      var m = 0;
      foreach (var n in names) if (NameToLayer(n) >= 0) m |= 1 << NameToLayer(n);
      return m;
    }
  }
}
