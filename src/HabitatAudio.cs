using UnityEngine;

// The ambient sound set of a habitat (Habitat.Audio); nothing reads it.
public class HabitatAudio : MonoBehaviour
{
}
