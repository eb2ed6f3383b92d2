// Panorama viewpoints: IsInPanorama is set while one is being looked at (help notices wait for it to end).
public static class Panorama
{
	public static bool IsInPanorama;
}
