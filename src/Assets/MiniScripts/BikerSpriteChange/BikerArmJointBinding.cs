/*
 * Marks the arm joint object and returns its own HingeJoint2D.
 */
using UnityEngine;

namespace Assets.MiniScripts.BikerSpriteChange {
  class BikerArmJointBinding : MonoBehaviour {
    public HingeJoint2D GetJoint() => GetComponent<HingeJoint2D>();
  }
}
