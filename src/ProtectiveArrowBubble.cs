using UnityEngine;

// Marks a protective bubble: arrows that hit it (or its children) are stopped (Arrow.cs).
public class ProtectiveArrowBubble : MonoBehaviour
{
}
