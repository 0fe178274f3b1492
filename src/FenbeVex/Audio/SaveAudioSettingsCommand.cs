/*
 * Command that applies four audio settings to the injected AudioModel through Update, which caps
 * the volumes and raises OnModelChanged for listeners such as AudioManager.
 */
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;

namespace FenbeVex.Audio
{
	public class SaveAudioSettingsCommand : Command
	{
		[Inject]
		AudioModel model;

		public SaveAudioSettingsCommand(bool muteSound, bool muteMusic, float volumeSound, float volumeMusic) {
			this.muteSound = muteSound;
			this.muteMusic = muteMusic;
			this.volumeSound = volumeSound;
			this.volumeMusic = volumeMusic;
		}

		private bool muteMusic;
		private bool muteSound;
		private float volumeMusic;
		private float volumeSound;

		public override CommandResult Execute()
		{
			if (CanExecute)
			{
				model.Update(muteSound, muteMusic, volumeSound, volumeMusic);
			}
			// The result carries CanExecute whether or not the update ran.
			return new CommandResult(CanExecute, true);
		}

		public override bool ShouldFlush {
			get {
				return true;
			}
		}
	}
}
