using UnityEngine;

// The ambient sound set of a habitat (Habitat.Audio); nothing reads it and the stand-in engine plays no sound.
public class HabitatAudio : MonoBehaviour
{
}
