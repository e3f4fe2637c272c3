using System;
using System.Collections;
using UnityEngine;
/// <summary>
/// This script handles the audio functions in the game.
/// There are two audio sources: one for the background music and
/// another one for FX in game. All data is pulled from DataOptions.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class DataMusic : PanelData<DataMusic>
{
    /// <summary>
    /// Enumerate the track files used in FX audio.
    /// </summary>
    public enum FXTrackFiles { ButtonClicked, CoinPicked, BonusPicked, BonusLost, PlayerFiredBullet, 
        PlayerFiredHoming, PanelAppears, EnemyExploded, BossExploded, StatUpgraded, StatPurchased, OptionChanged, 
        BossAppears, PlayerSpecialReady, DialogQuestion, PlayerChargeSpecial, BossChargeSpecial, EnemyFireLaserSpecial, 
        BossChangedState, PlayerFiredLaserSpecial, RewardAquired, RewardStarAquired, PlayerFiredMultiSpecial, EnterStage, 
        PlayerFailed, Unlocked, SkillEquiped, PlayerWins, BossAlmostDead }

    /// <summary>
    /// Enumerate the track files used for Music audio.
    /// </summary>
    public enum MusicTrackFiles { Stage2 = 1, Stage3 = 2, Boss1 = 3, Boss2 = 4, Boss3 = 5, Menu1 = 6, Boss4 = 7, Stage4 = 8, Credits = 9, Stage5 = 10, Boss5 = 11, Boss6 = 12, Menu2 = 13 };

    /// <summary>
    /// Stores all music tracks.
    /// </summary>
    public AudioClip[] MusicTracks = default(AudioClip[]);

    /// <summary>
    /// Stores all FX tracks.
    /// </summary>
    public AudioClip[] FxTracks = default(AudioClip[]);

    public MusicTrackFiles[] StageList = default(MusicTrackFiles[]);
    public MusicTrackFiles[] BossList = default(MusicTrackFiles[]);

    public AudioSource FrontAudio, BackAudio, FxAudio;

    /// <summary>
    /// Stores the last stage track played.
    /// </summary>
    MusicTrackFiles LastStageTrack;

    /// <summary>
    /// Stores the last boss track played.
    /// </summary>
    MusicTrackFiles LastBossTrack;

    /// <summary>
    /// Time to crossfade the iTrack.
    /// </summary>
    public float CrossFadeTime = 2;

    /// <summary>
    /// Ensures no Crossfade is called on top of another one.
    /// </summary>
    bool isCrossing = false;

    /// <summary>
    /// Updates the Audio to match the userTrack;
    /// </summary>
    public override void UpdateData()
    {
        //Apply the volume levels;
        FrontAudio.volume = PanelData<DataOptions>.i.MusicVolume;
        // The back source stays silent until a crossfade brings it up to MusicVolume.
        BackAudio.volume = 0;
        FxAudio.volume = PanelData<DataOptions>.i.FxVolume;

        Log("Audio volume loaded");
    }

    /// <summary>
    /// Plays the desired FX Track.
    /// </summary>
    /// <param name="track">The FX Track to be played.</param>
    public void PlayFx(FXTrackFiles track)
    {
        Log("Playing " + track.ToString());
        // The FX volume setting is already on FxAudio.volume, so the one-shot plays at full scale.
        FxAudio.PlayOneShot(FxTracks[(int)track], 1f);
    }

    /// <summary>
    /// Plays the desired FX Track with delay.
    /// </summary>
    /// <param name="track">Track to be played with delay</param>
    /// <param name="Delay">Delay Time</param>
    public void PlayFx(FXTrackFiles track, float Delay)
    {
        StartCoroutine(PlayFxC(track, Delay));
    }

    /// <summary>
    /// Waits for the delay and then plays through the normal path, so the volume is read when the
    /// sound plays, not when it was requested.
    /// </summary>
    IEnumerator PlayFxC(FXTrackFiles Track, float Delay)
    {
        yield return new WaitForSeconds(Delay);
        PlayFx(Track);
    }

    /// <summary>
    /// Gets the correct music to be played in a particular stage.
    /// </summary>
    /// <param name="world">Currenct World</param>
    /// <param name="stage">Current stage</param>
    /// <returns></returns>
    public MusicTrackFiles GetMusicForStage(int world, int stage)
    {
        // Survival worlds, above 4, choose a random track that is not the last stage track;
        // campaign stages 1 to 10 are mapped in pairs, and any other stage keeps Stage5.
        MusicTrackFiles Track = MusicTrackFiles.Stage5;

        //Survival
        if (world > 4)
        {
            Track = GetRandomStageMusic(false);
        }
        else
        {
            //Campaign
            switch (stage)
            {
                case 1:
                case 2:
                    Track = MusicTrackFiles.Stage2;
                    break;
                case 3:
                case 4:
                    Track = MusicTrackFiles.Stage3;
                    break;
                case 5:
                case 6:
                    Track = MusicTrackFiles.Stage4;
                    break;
                case 7:
                case 8:
                    Track = MusicTrackFiles.Stage5;
                    break;
                case 9:
                case 10:
                    Track = MusicTrackFiles.Boss6;
                    break;
            }
        }
        Log("Selected stage track: " + Track.ToString());
        return Track;
    }
    /// <summary>
    /// Returns the music associated with a Boss.
    /// </summary>
    /// <param name="world">Current World</param>
    /// <param name="stage">Current Stage</param>
    /// <returns></returns>
    public MusicTrackFiles GetMusicForBoss(int world, int stage)
    {
        MusicTrackFiles Track = MusicTrackFiles.Boss1;

        // The world and stage are ignored: every boss gets a random boss track that is not the
        // last one played.
        Track = GetRandomBossMusic(false);


        Log("Selected boss track: " + Track.ToString());
        return Track;
    }

    /// <summary>
    /// Selects a random stage track.
    /// </summary>
    /// <param name="allowRepeat">Allow a repeated target.</param>
    /// <returns></returns>
    public MusicTrackFiles GetRandomStageMusic(bool allowRepeat)
    {
        // Range with integer bounds excludes the upper bound, so the index always lies within the
        // list.
        MusicTrackFiles Track = StageList[UnityEngine.Random.Range(0, StageList.Length)];
        if (Track == LastStageTrack && !allowRepeat)
        {
            // The pick is tried again until it differs from the last track; this recursion never
            // ends if the list holds only that track.
            return GetRandomStageMusic(allowRepeat);
        }
        else
            Log("Selected random stage track: " + Track.ToString());
        return Track;
    }

    /// <summary>
    /// Retuns a random Boss track.
    /// </summary>
    /// <param name="allowRepeat">Allow a repeated target.</param>
    /// <returns></returns>
    public MusicTrackFiles GetRandomBossMusic(bool allowRepeat)
    {
        // The boss list follows the same rule: an empty list fails here, and a list holding only
        // the last track keeps retrying forever.
        MusicTrackFiles Track = BossList[UnityEngine.Random.Range(0, BossList.Length)];
        if (Track == LastBossTrack && !allowRepeat)
        {
            return GetRandomBossMusic(allowRepeat);
        }
        else
            Log("Selected random boss track: " + Track.ToString());
        return Track;
    }

    /// <summary>
    /// Crossfade from one track to another.
    /// </summary>
    /// <param name="NewTrack">A track file to switch to.</param>
    public void CrossfadeTrackC(MusicTrackFiles NewTrack, bool IsBoss, bool RandomPosition)
    {
        // A crossfade started while another one is running is ignored rather than queued.
        if (isCrossing) return;
        StartCoroutine(CrossFadeTrackC(NewTrack, IsBoss, RandomPosition));
    }

    public IEnumerator CrossFadeTrackC(MusicTrackFiles NewTrack, bool IsBoss, bool RandomPosition)
    {
        return CrossfadeTrackC(NewTrack, CrossFadeTime, IsBoss, RandomPosition);
    }

    /// <summary>
    /// Crossfade music.
    /// </summary>
    /// <param name="NewTrack">New track to be played.</param>
    /// <param name="CrossTime">Crossfade time.</param>
    /// <returns></returns>
    public IEnumerator CrossfadeTrackC(MusicTrackFiles NewTrack, float CrossTime, bool IsBoss, bool RandomPosition)
    {
        isCrossing = true;
        float randomTime = 0f;
        float fullVolume = PanelData<DataOptions>.i.MusicVolume;
        float noVolume = 0;
        float fadeTimeLeft = CrossTime;

        //Asigns the next song.
        BackAudio.clip = MusicTracks[(int)NewTrack];
        BackAudio.Play();

        if (RandomPosition)
        {
            // The start point is picked so that at least SurvivalChangeTime seconds of the clip
            // remain; a clip shorter than that gives a negative upper bound.
            randomTime = UnityEngine.Random.Range(0.0f, BackAudio.clip.length - PanelData<DataStage>.i.SurvivalChangeTime);
        }

        // The position is always set, so when no random start is asked for the track plays from
        // the beginning.
        BackAudio.time = randomTime;

        Log(string.Format("Crossfading from [{0}] to [{1}]", FrontAudio.clip, BackAudio.clip));

        //Do the crossfade.
        while (fadeTimeLeft > 0)
        {
            fadeTimeLeft -= Time.deltaTime;
            // Both sources move toward their targets as time runs out; with a 2 second crossfade
            // and 0.5 seconds gone, the old track is at 75% of full volume and the new one at 25%.
            FrontAudio.volume = Mathf.Lerp(fullVolume, noVolume, 1 - fadeTimeLeft / CrossTime);
            BackAudio.volume = Mathf.Lerp(noVolume, fullVolume, 1 - fadeTimeLeft / CrossTime);
            yield return new WaitForEndOfFrame();
        }

        Log("Cross-fade finished");
        FrontAudio.Stop();
        // After the fade the front and back sources swap, so FrontAudio always holds the track
        // that is playing and BackAudio is free for the next crossfade.
        AudioSource tmpAudio = FrontAudio;
        FrontAudio = BackAudio;
        BackAudio = tmpAudio;

        FrontAudio.volume = fullVolume;
        BackAudio.volume = noVolume;

        Log("Audio sources references swapped");

        // Only the matching last-played track is updated, and the random pickers use it to avoid
        // playing the same stage or boss track twice in a row.
        if (IsBoss)
            LastBossTrack = NewTrack;
        else
            LastStageTrack = NewTrack;

        Log("Stored last played track");
        isCrossing = false;
    }

    /// <summary>
    /// Stops the current track.
    /// </summary>
    public void StopMusic()
    {
        FrontAudio.Stop();
        BackAudio.Stop();
        Log("Music stopped");
        // Stopping the music also clears the crossfade flag, so a new crossfade can start after a
        // fade that never reached its end.
        isCrossing = false;
    }

    /// <summary>
    /// Mutes the FX Audio.
    /// </summary>
    public void MuteFx()
    {
        FxAudio.volume = 0;
    }

    /// <summary>
    /// Restores the FX Audio.
    /// </summary>
    public void RestoreFx()
    {
        FxAudio.volume = PanelData<DataOptions>.i.FxVolume;
    }
}
