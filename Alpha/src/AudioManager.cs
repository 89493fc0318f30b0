/*
 * Plays music, sound effects and voice through three AudioSources added to this GameObject in
 * Awake, indexed by casting AudioType to int. The volume and mute properties only store values and
 * raise a dirty flag; Update then pushes them onto the sources, so changes take effect on the next
 * frame. Clips are loaded from Resources by name and optionally cached. Coroutines fade, switch or
 * duck the music by stepping the music source's volume every 0.05 seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static Alpha.Player;

public class AudioManager : MonoBehaviour
{

	#region [Vars] 

	/// <summary>
	/// Three sources, so any AudioType value used as an index must lie in 0..2.
	/// </summary>
	private AudioSource[] _sources;
	Dictionary<string, AudioClip> _cache = new Dictionary<string, AudioClip>();
	/// <summary>
	/// Starts true so the first Update applies the serialized volumes.
	/// </summary>
	private bool _dirty = true;
	
	[SerializeField]
	private bool _sfxMute;
	
	[SerializeField]
	private bool _musicMute;

	[Range (0, 1)] [SerializeField]
	private float _masterVolume = 1f, _musicVolume = 1f, _sfxVolume = 1f;
	
	#endregion [Vars] 

	
	#region [Properties]

	/**
	 * Индикатор выключенности звука музыки
	 */
	public bool MuteMusic {
		get {
			return _musicMute;
		}

		set {
			// The flag is OR-ed, so setting an unchanged value never clears an update that is
			// still pending. The mute state is also mirrored, inverted, into RealPlayer.
			_dirty |= (_musicMute != value);
			_musicMute = value;
			
			RealPlayer.MusicEnabled = !value;
		}
	}
	
	/**
	 * Индикатор выключенности звука эффектов
	 */
	public bool MuteSfx {
		get {
			return _sfxMute;
		}

		set {
			_dirty |= (_sfxMute != value);
			_sfxMute = value;

			RealPlayer.SfxEnabled = !value;
		}
	}
	
	/**
	 * Общая громкость 0..1
	 */
	public float MasterVolume {
		get {
			return _masterVolume;
		}

		set {
			_dirty |= (_masterVolume != value);
			_masterVolume = value;
		}
	}

	/**
	 * Уровень громкости в фоновом канале 0..1
	 */
	public float MusicVolume {
		get {
			return _musicVolume;
		}

		set {
			_dirty |= (_musicVolume != value);
			_musicVolume = value;
		}
	}

	/**
	 * Уровень громкости в эффектном канале 0..1
	 */
	public float SfxVolume {
		get {
			return _sfxVolume;
		}

		set {
			_dirty |= (_sfxVolume != value);
			_sfxVolume = value;
		}
	}

	#endregion [Properties]

	#region [Mono]

	private void Awake() {
		_sources = new AudioSource[3];
		for (int i = 0; i < 3; i++) {
			_sources[i] = gameObject.AddComponent<AudioSource>();
			_sources[i].bypassEffects = true;
			_sources[i].bypassReverbZones = true;
			_sources[i].hideFlags = HideFlags.NotEditable | HideFlags.DontSaveInEditor;
		}
	}
	
	/// <summary>
	/// Inspector edits mark the sources for refresh.
	/// </summary>
	private void OnValidate() {
		_dirty = true;
	}

	#endregion [Mono]

	#region [Logic]

	/**
	 * Обновить все источники
	 */
	private void UpdateSources() {
		// Each source gets its channel volume times the master volume, e.g. music 0.5 with master
		// 0.8 plays at 0.4. Voice shares the effects volume and mute.
		_sources[(int)AudioType.Music].volume = _musicVolume * _masterVolume;
		_sources[(int)AudioType.Music].mute = _musicMute;
		_sources[(int)AudioType.Sfx].volume = _sfxVolume * _masterVolume;
		_sources[(int)AudioType.Sfx].mute = _sfxMute;
		_sources[(int)AudioType.Voice].volume = _sfxVolume * _masterVolume;
		_sources[(int)AudioType.Voice].mute = _sfxMute;
		_dirty = false;
	}
	
	/** 
	 * Сбросить кэш
	 */ 
	public void ClearCache() {
		_cache.Clear();
	}
	
	/** 
	 * Загружает аудиоклип из ресурсов или возвращает клип из кэша
	 */ 
	public AudioClip GetAudioClip(string name, bool cache = false)
	{
		// The cache is checked first; a clip loaded with cache false is loaded from Resources
		// again on every call. A name that loads nothing returns null, which the play methods
		// ignore.
		AudioClip clip = null;
		_cache.TryGetValue(name, out clip);
		if (clip == null) {
			clip = Resources.Load<AudioClip>(name);
			if (cache && clip != null) {
				_cache.Add(name, clip);
			}
		}
		return clip;
	}

	#endregion [Logic]
	
	#region [Public methods]

	/**
	 * Запуск фоновой песни
	 */
	public void PlayMusic(AudioClip clip, bool loop = true)
	{
		if (clip == null) {
			return;
		}
		// Replaces and restarts whatever the music source was playing.
		_sources[(int)AudioType.Music].clip = clip;
		_sources[(int)AudioType.Music].loop = loop;
		_sources[(int)AudioType.Music].Play();
	}

	public bool IsMusicPlaying()
	{
		return _sources[(int)AudioType.Music].isPlaying;
	}

	/**
	 * Проигрывание звукового эффекта
	 */
	public void PlaySfx(AudioClip clip, float volume = 1f) {
		if (clip != null) {
			// PlayOneShot lets effects overlap instead of replacing each other.
			_sources[(int)AudioType.Sfx].PlayOneShot(clip, volume);
		}
	}

	/**
	 * Проигрывание фоновой песни по имени
	 */
	public void PlayMusic(string name, bool loop = true) {
		PlayMusic(GetAudioClip(name, false), loop);
	}

	/**
	 * Проигрывание звукового эффекта по имени
	 */
	public void PlaySfx(string name, bool cache = false) {
		PlaySfx(GetAudioClip(name, cache));
	}

	/**
	 * Останавливает проигрывание фоновой песни
	 */
	public void StopMusic()
	{
		_sources[(int)AudioType.Music].Stop();
	}

	/// <summary>
	/// Lowers the music by 0.02 every 0.05 s, so from 1.0 it takes 50 steps, about 2.5 s. It then
	/// stops the music and restores the set volume so the next PlayMusic is heard at full level. A
	/// volume or mute change during the fade lets Update reset the source's volume mid-fade.
	/// </summary>
	private IEnumerator CFadeOutMusic(System.Action callBack)
	{
		float baseVolume = _musicVolume * _masterVolume; // Сохраняем громкость воспроизведения

		while (_sources[(int)AudioType.Music].volume > 0)
		{
			_sources[(int)AudioType.Music].volume -= 0.02f;
			yield return new WaitForSeconds(0.05f);
		}
		StopMusic();
		_sources[(int)AudioType.Music].volume = baseVolume; // Возвращаем громкость к базовой 
		yield return new WaitForSeconds(0.1f);

		if (callBack != null)
			callBack();
	}
	
	public void FadeOutMusic(System.Action callBack = null)
	{
		StartCoroutine(CFadeOutMusic(callBack));
	}

	/// <summary>
	/// Fades out as above, starts the named track at the faded-down volume, then raises it by 0.02
	/// per step back to the set volume, snapping to it exactly at the end. If the name loads no
	/// clip, the fade-in still runs on the stopped source.
	/// </summary>
	private IEnumerator CSwitchMusic(string name)
	{
		float baseVolume = _musicVolume * _masterVolume; // Сохраняем громкость воспроизведения

		while (_sources[(int)AudioType.Music].volume > 0)
		{
			_sources[(int)AudioType.Music].volume -= 0.02f;
			yield return new WaitForSeconds(0.05f);
		}
		
		StopMusic();

		yield return new WaitForSeconds(0.05f);
		
		PlayMusic(name); // Запускаем новую

		while (_sources[(int)AudioType.Music].volume < baseVolume)
		{
			_sources[(int)AudioType.Music].volume += 0.02f;
			yield return new WaitForSeconds(0.05f);
		}
		
		_sources[(int)AudioType.Music].volume = baseVolume;
	}

	public void SwitchMusic(string name)
	{
		StartCoroutine(CSwitchMusic(name));
	}
	
	private IEnumerator CPlaySfxWithFade(AudioClip sfx)
	{
		if (sfx == null)
			yield break;

		// Ducks the music to 30% of its set volume while the effect plays. From 1.0 that takes
		// about 14 steps of 0.05. The set volume, not the current one, is the base, so an effect
		// started while another one ducks still brings the music back up.
		float baseVolume = _musicVolume * _masterVolume;
		float targetVolume = baseVolume * 0.3f;
		
		int steps = 0;
		PlaySfx(sfx);
		while (_sources[(int)AudioType.Music].volume > targetVolume)
		{
			steps++;
			_sources[(int)AudioType.Music].volume -= 0.05f;
			yield return new WaitForSeconds(0.05f);
		}

		// Waits out the rest of the effect after the time spent ducking; e.g. a 2 s clip ducked in
		// 14 steps waits 1.3 s more before the music rises.
		yield return new WaitForSeconds(sfx.length - 0.05f * steps);

		while (_sources[(int)AudioType.Music].volume < baseVolume)
		{
			_sources[(int)AudioType.Music].volume += 0.05f;
			yield return new WaitForSeconds(0.05f);
		}

		_sources[(int)AudioType.Music].volume = baseVolume;
	}
	
	public void PlaySfxWithFade(string sfx)
	{
		StartCoroutine(CPlaySfxWithFade(GetAudioClip(sfx, false)));
	}
	
	public void PlaySfxWithFade(AudioClip sfx)
	{
		StartCoroutine(CPlaySfxWithFade(sfx));
	}


	/**
	 * Проигрывание звука речи
	 */
	public void PlayVoice(AudioClip clip) {
		if (clip == null) {
			return;
		}
		// Voice playback replaces the current voice clip instead of layering on top of it.
		_sources[(int)AudioType.Voice].clip = clip;
		_sources[(int)AudioType.Voice].Play();
	}

	public void PlayVoiceDelayed(AudioClip clip, float delay)
	{
		if (clip == null)
		{
			return;
		}

		_sources[(int)AudioType.Voice].clip = clip;
		// PlayDelayed schedules the start delay seconds from now.
		_sources[(int)AudioType.Voice].PlayDelayed(delay);
	}

	/**
	 * Проигрывание звука речи по имени
	 */
	public void PlayVoice(string name) {
		PlayVoice(GetAudioClip(name, false));
	}
	
	/**
	 * Останавливает звук речи
	 */
	public void StopVoice()
	{
		_sources[(int)AudioType.Voice].Stop();
	}
	
	#endregion [Public methods]
	
	#region [Updates]
	/// <summary>
	/// Applies pending property changes at most once per frame.
	/// </summary>
	private void Update()
	{
		if (_dirty) {
			UpdateSources();
		}
	}
	#endregion [Updates]
}
