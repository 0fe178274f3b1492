#if PLATFORM_ANDROID
using Hollywood.Views;
using Hollywood.Views.HeaderViews;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // Only in the Android build (dotnet test -p:Android=true), where the game reads the device's free space.
    public class LowDiskTests : EngineTest
    {
        [Fact]
        public void BelowTheMinimumFreeSpaceTheStartStopsOnTheDiskPopupAndOkQuits()
        {
            long free = StandInSettings.FreeDiskBytes;
            StandInSettings.Platform = RuntimePlatform.Android;
            StandInSettings.FreeDiskBytes = 1024 * 1024;
            try
            {
                PreloaderErrorConfirmPopup popup = null;
                EngineHost.Start(0);
                Assert.True(EngineHost.RunUntil(() => (popup = Object.FindObjectOfType<PreloaderErrorConfirmPopup>()) != null));
                Assert.Equal("Not Enough Disk Space!", popup.transform.Find("errorHeaderText").GetComponent<Text>().text);
                EngineHost.RunSeconds(3);
                Assert.Null(Object.FindObjectOfType<HudView>());

                Assert.True(EngineHost.Click("PreloaderErrorConfirmPopup(Clone)/confirmButton"));
                Assert.True(EngineHost.IsQuitting);
            }
            finally
            {
                StandInSettings.FreeDiskBytes = free;
            }
        }
    }
}
#endif
