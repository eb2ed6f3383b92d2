// The kill-QTE camera: the same easing between start transforms and the gameplay view as SpamBubblesCamera
// (OnReset, OnSetStartTransform, OnSetToGameplayCamera), on the object of the QTE logics that drive it.
public class KillQteCamera : SpamBubblesCamera
{
}
