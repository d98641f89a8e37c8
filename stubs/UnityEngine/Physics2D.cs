// Stand-in for the Unity engine (UnityEngine): 2D physics, bodies with a simple integration step, colliders, host-delivered contacts, joints, layer masks.
using System;
using System.Collections.Generic;

namespace UnityEngine {
  public enum ForceMode2D { Force, Impulse }

  // Every body is dynamic, simulated and of mass 1 (the project sets none of these).
  public sealed class Rigidbody2D : Component, IHostPhysics {
    static readonly Vector2 gravity = new Vector2(0, -9.81f);
    public Vector2 velocity { get; set; }
    public float angularVelocity { get; set; }
    float _inertia;
    /// <summary>
    /// Unless set, inertia is 1/6, that of a unit square of mass 1 (1 × (1² + 1²) / 12), unlike
    /// Unity, which derives it from the attached colliders and the mass.
    /// </summary>
    public float inertia { get => _inertia > 0 ? _inertia : 1 / 6f; set => _inertia = value; }
    public float gravityScale { get; set; } = 1;
    public float drag { get; set; }
    [NonSerialized] Vector2 force;
    [NonSerialized] float torque;
    [NonSerialized] internal readonly List<GameObject> touching = new List<GameObject>();

    public Vector2 position {
      get => transform.position;
      set => transform.position = new Vector3(value.x, value.y, transform.position.z);
    }
    public float rotation { get => transform.eulerAngles.z; set => transform.eulerAngles = new Vector3(0, 0, value); }
    public void AddForce(Vector2 f, ForceMode2D mode = ForceMode2D.Force) {
      if (mode == ForceMode2D.Impulse) velocity += f; else force += f;
    }
    public void AddTorque(float t, ForceMode2D mode = ForceMode2D.Force) {
      if (mode == ForceMode2D.Impulse) angularVelocity += t / inertia * Mathf.Rad2Deg; else torque += t;
    }
    public bool IsTouchingLayers(int layerMask = -1) {
      touching.RemoveAll(g => !g);
      return touching.Exists(g => ((1 << g.layer) & layerMask) != 0);
    }

    // Bodies take gravity, forces and drag (angular drag 0.05); a body under another body is carried by it and only spins.
    void IHostPhysics.hostPhysicsStep(float dt) {
      velocity = (velocity + (gravity * gravityScale + force) * dt) / (1 + drag * dt);
      angularVelocity = (angularVelocity + torque / inertia * Mathf.Rad2Deg * dt) / (1 + 0.05f * dt);
      force = Vector2.zero;
      torque = 0;
      var carrier = transform.parent ? transform.parent.GetComponentInParent<Rigidbody2D>() : null;
      if (carrier) velocity = carrier.velocity;
      else position += velocity * dt;
      if (angularVelocity != 0) rotation += angularVelocity * dt;
    }
  }

  public sealed class PhysicsMaterial2D : Object {
    public float friction { get; set; } = 0.4f;
  }

  public class Collider2D : Behaviour {
    public bool isTrigger { get; set; }
    public PhysicsMaterial2D sharedMaterial { get; set; }
  }
  public sealed class BoxCollider2D : Collider2D {}
  public sealed class CircleCollider2D : Collider2D {}

  public struct ContactPoint2D {
    public Vector2 normal { get; internal set; }
  }

  // What `self` is told about touching `other`; the normal points from other towards self.
  public class Collision2D {
    public Transform transform { get; }
    public Collider2D collider { get; }
    public Collider2D otherCollider { get; }
    public ContactPoint2D[] contacts { get; }

    public Collision2D(GameObject self, GameObject other, Vector2 normal) {
      transform = other.transform;
      collider = other.GetComponent<Collider2D>();
      otherCollider = self.GetComponent<Collider2D>();
      contacts = new[] { new ContactPoint2D { normal = normal } };
    }
  }

  public struct JointMotor2D {
    public float motorSpeed { get; set; }
    public float maxMotorTorque { get; set; }
  }

  // The motor turns the body relative to the connected body towards motorSpeed (deg/s), within maxMotorTorque.
  public sealed class HingeJoint2D : Behaviour, IHostPhysics {
    public Rigidbody2D connectedBody { get; set; }
    public Rigidbody2D attachedRigidbody => GetComponent<Rigidbody2D>();
    /// <summary>
    /// connectedAnchor is stored but the step below never reads it, so this joint only drives
    /// angular velocity and never holds the two bodies together at the anchor, unlike Unity's
    /// hinge, which constrains their positions.
    /// </summary>
    public Vector2 connectedAnchor { get; set; }
    public bool useMotor { get; set; }
    public JointMotor2D motor { get; set; }
    public float jointSpeed =>
      (attachedRigidbody ? attachedRigidbody.angularVelocity : 0) - (connectedBody ? connectedBody.angularVelocity : 0);

    static float inverseInertia(Rigidbody2D b) => b ? 1 / b.inertia : 0;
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

  public struct LayerMask {
    int mask;
    public static implicit operator int(LayerMask m) => m.mask;
    public static implicit operator LayerMask(int m) => new LayerMask { mask = m };
  }
}
