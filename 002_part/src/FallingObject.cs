using UnityEngine;

// Marks a piece of ice that falls; the cut adds it to falling pieces and takes it off pinned ones.
public class FallingObject : MonoBehaviour {
}
