using UnityEngine;

/// <summary>
/// Marks the helicopter engine's flame child; HelicopterEngineController finds it to switch the
/// flame's Animator and SpriteRenderer off on death.
/// </summary>
public class FlameController : MonoBehaviour {
}
