/*
 * Chooses and plays weapon or tool sounds for subclasses. Sounds are grouped by four action
 * states: entering, during, finishing and attacking. UpdateAudioData looks up the entry in
 * ArmsData whose name matches the held thing and keeps one ToolsAudio set per state. Each
 * PlayRandom method then plays a random clip from its set through the shared AudioPlayer.
 * Subclasses must call UpdateAudioData before the play methods; until then all four sets are null
 * and the play methods do nothing.
 */
using System.Linq;
using Other;
using Survival.Models;

namespace Survival.Activities
{
    public class AudioActivity
    {
        private readonly ArmsData _armsData;
        private readonly AudioPlayer _audioPlayer;
        /// <summary>
        /// Sound sets for the current thing, one per ToolsAudioState. Each is null when the matched
        /// entry has no set for that state.
        /// </summary>
        private ToolsAudio _toolsInAudio;
        private ToolsAudio _toolsActionAudio;
        private ToolsAudio _toolsOutAudio;
        private ToolsAudio _toolsAttack;
        /// <summary>
        /// Name of the last thing passed to UpdateAudioData. It lets repeated calls with the same
        /// name skip the lookup.
        /// </summary>
        string _thingName;
        /// <summary>
        /// Last clip picked by each play method. The play methods compare it against what the
        /// player is playing to avoid restarting a sound mid-play.
        /// </summary>
        UnityEngine.AudioClip _clipInAudioClip;
        UnityEngine.AudioClip _clipActionAudioClip;
        UnityEngine.AudioClip _clipOutAudioClip;
        UnityEngine.AudioClip _clipAttack;
        public AudioActivity(ArmsData armsData,AudioPlayer audioPlayer)
        {
            _armsData = armsData;
            _audioPlayer = audioPlayer;
        }

        protected void UpdateAudioData(string thingName)
        {
            // The name is stored before the lookup succeeds. A name with no match therefore clears
            // the sets once, and later calls with that name change nothing.
            if(_thingName != thingName)
            {
                _thingName = thingName;
                // Only the first entry with a matching Name is used; further duplicates are
                // ignored.
                var tools = _armsData.List.Where((arm) => { return arm.Name == _thingName; });
                if (tools.Count() > 0)
                {
                    var tool = tools.First();
                    // For each state the first matching ToolsAudio wins, or null if the entry has
                    // none. The same pattern repeats for the Action, DoneOutAction and Attack
                    // states below.
                    var inActionTools = tool.Clips.Where((ToolsAudio audio) => { return audio.AudioState == ToolsAudioState.InAction; });
                    if (inActionTools.Count() > 0)
                    {
                        _toolsInAudio = inActionTools.FirstOrDefault();
                    }
                    else
                    {
                        _toolsInAudio = null;
                    }

                    var actionTools = tool.Clips.Where((ToolsAudio audio) => { return audio.AudioState == ToolsAudioState.Action; });
                    if (actionTools.Count() > 0)
                    {
                        _toolsActionAudio = actionTools.FirstOrDefault();
                    }
                    else
                    {
                        _toolsActionAudio = null;
                    }

                    var doneActionTools = tool.Clips.Where((ToolsAudio audio) => { return audio.AudioState == ToolsAudioState.DoneOutAction; });
                    if (doneActionTools.Count() > 0)
                    {
                        _toolsOutAudio = doneActionTools.FirstOrDefault();
                    }
                    else
                    {
                        _toolsOutAudio = null;
                    }

                    var attackTools = tool.Clips.Where((ToolsAudio audio) => { return audio.AudioState == ToolsAudioState.Attack; });
                    if (attackTools.Count() > 0)
                    {
                        _toolsAttack = attackTools.FirstOrDefault();
                    }
                    else
                    {
                        _toolsAttack = null;
                    }
                }
                else
                {
                    CleanAudio();
                }
            }
        }

        private void CleanAudio()
        {
            _toolsInAudio = null;
            _toolsActionAudio = null;
            _toolsOutAudio = null;
            _toolsAttack = null;
        }

        protected void PlayRandomInAudio()
        {
            // Returns early while this slot's last clip, matched by name, is still playing, so a
            // call every frame does not restart the sound.
            if (_clipInAudioClip != null && _audioPlayer.ClipName == _clipInAudioClip.name && _audioPlayer.IsPlay)
            {
                return;
            }
            if (_toolsInAudio != null)
            {
                // The int overload of Random.Range excludes its upper bound, so a set of 3 clips
                // yields index 0, 1 or 2. Clips is expected to be non-empty.
                _clipInAudioClip = _toolsInAudio.Clips[UnityEngine.Random.Range(0, _toolsInAudio.Clips.Length)];
                _audioPlayer.Play(_clipInAudioClip);
            }
        }
        protected void PlayRandomActionAudio()
        {
            if (_clipActionAudioClip != null && _audioPlayer.ClipName == _clipActionAudioClip.name && _audioPlayer.IsPlay)
            {
                return;
            }
            if (_toolsActionAudio != null)
            {
                _clipActionAudioClip = _toolsActionAudio.Clips[UnityEngine.Random.Range(0, _toolsActionAudio.Clips.Length)];
                _audioPlayer.Play(_clipActionAudioClip);
            }
        }

        protected void PlayRandomOutAudio()
        {
            if (_clipOutAudioClip != null && _audioPlayer.ClipName == _clipOutAudioClip.name && _audioPlayer.IsPlay)
            {
                return;
            }
            if (_toolsOutAudio != null)
            {
                _clipOutAudioClip = _toolsOutAudio.Clips[UnityEngine.Random.Range(0, _toolsOutAudio.Clips.Length)];
                _audioPlayer.Play(_clipOutAudioClip);
            }
        }

        protected void PlayRandomAttack()
        {
            if (_clipAttack != null && _audioPlayer.ClipName == _clipAttack.name && _audioPlayer.IsPlay)
            {
                return;
            }
            if (_toolsAttack != null)
            {
                _clipAttack = _toolsAttack.Clips[UnityEngine.Random.Range(0, _toolsAttack.Clips.Length)];
                _audioPlayer.Play(_clipAttack);
            }
        }
    }
}
