/// <summary>
/// The three sound channels of AudioManager. The values index its AudioSource array, so they must
/// stay 0, 1 and 2.
/// </summary>
public enum AudioType
{
	Music = 0,
	Sfx = 1,
	Voice = 2
}
