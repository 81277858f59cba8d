using Xunit;

namespace WintoolNET209.Tests
{
    public class CustomHashTableTests
    {
        [Fact]
        public void EditsFlagTrackedControlsUntilResetAndIgnoreOthers()
        {
            // As the page does: General-tab controls go in unchanged, user edits flag them, the
            // writer asks per control and resets after writing.
            CustomHashTable changed = new CustomHashTable();
            changed.AddControl("txtCTRatio", false);
            changed.AddControl("cbWiringMode", false);

            changed.UpdateChangedState("txtCTRatio", true);
            changed.UpdateChangedState("cbRecordingVariable1", true);

            Assert.True(changed.GetChangedState("txtCTRatio"));
            Assert.False(changed.GetChangedState("cbWiringMode"));
            Assert.False(changed.ContainsKey("cbRecordingVariable1"));

            changed.ResetAllValues();
            Assert.Equal(2, changed.Count);
            Assert.False(changed.GetChangedState("txtCTRatio"));
        }
    }
}
