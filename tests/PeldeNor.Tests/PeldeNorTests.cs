/*
 * Tests of PeldeNor's animation features, in two ways. Host feeds scripted input lines to a host
 * process with PeldeNor.dll loaded and returns its whole output for substring checks. The other
 * tests call the active document's animation manager and AnimationData directly in this process.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Pelvira;
using Pelvira.Animation3D;
using Pelvira.DatabaseServices;
using PeldeNor.AnimationCore;
using Xunit;

namespace PeldeNor.Tests
{
    // The host with PeldeNor.dll loaded, its input scripted; and the animation API of 032 over
    // PeldeNor's AnimationManagerImpl in this process.
    public class PeldeNorTests
    {
        private static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../"));
        private static readonly string Cfg = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\')).Name;

        private static string Host(string input)
        {
            return HostProcess.Run(input, null, HostProcess.Bin("044_PeldeNor", "PeldeNor.dll"));
        }

        [Fact]
        public void TimeStringsConvertToSecondsAndBack()
        {
            string output = Host("Test3dAnimationAPI\n");
            // "01:23.6" is 1 minute plus 23.6 seconds, 83.6; in the other direction 71.6 seconds
            // is 1 minute 11.6, printed with a two-digit minute field.
            Assert.Contains("ConvertStringToSeconds(): \"01:23.6\" -> 83.6", output);
            Assert.Contains("ConvertSecondsToString(): \"71.6\" -> 01:11.6", output);
        }

        [Fact]
        public void Test3dAnimationAPIReportsTheDocumentsAnimations()
        {
            string output = Host("Test3dAnimationAPI\n");
            Assert.Contains("Animations data handles count: 0", output);
            Assert.Contains("Active assembly scheme handle: 0", output);
        }

        [Fact]
        public void AssemblySchemeMenuRefusesAnUnknownHandle()
        {
            // The lines after the command are menu answers, with 77 as a handle that no scheme in
            // the fresh document has; the delete must report failure.
            string output = Host("Test3dAssemblySchemeAPI\n4\n77\n12\n");
            Assert.Matches("Delete: (e_Fail|E_FAIL)", output);   // one value, two names in the API's enum
        }

        [Fact]
        public void AnimationSchemeIsReadBackThroughTheApi()
        {
            // Loaded as the host loads it: 032 finds the plug-in's implementation among the loaded assemblies.
            System.Reflection.Assembly.Load("PeldeNor");
            PeldeNorManager manager = McDocumentsManager.GetActiveDoc().GetAnimationManager();
            Assert.Equal(hresult.s_Ok, manager.CreateAssemblyScheme(false, out long handle));
            Assert.Equal(hresult.s_Ok, manager.SetDuration(handle, 12.5));
            Assert.Equal(hresult.s_Ok, manager.SetName(handle, "Scheme A"));
            Assert.Equal(hresult.s_Ok, manager.SetTimelinePosition(handle, 5.0));

            Assert.Equal(hresult.s_Ok, manager.GetAnimationDataHandles(out var handles));
            Assert.Contains(handle, handles);
            Assert.Equal(hresult.s_Ok, manager.GetName(handle, out string name));
            Assert.Equal("Scheme A", name);
            Assert.Equal(hresult.s_Ok, manager.GetTimelineInfo(handle, out double pos, out double duration));
            // The third argument compares to 3 decimal places, so small floating-point drift in
            // stored times still passes.
            Assert.Equal(12.5, duration, 3);
            Assert.Equal(5.0, pos, 3);
            Assert.Equal(hresult.s_Ok, manager.GetAnimationType(handle, out AnimationDataType type));
            Assert.Equal(2, (int)type); // eAssemblyScheme
        }

        [Fact]
        public void OwnerStillListsAPartsOtherTrackWhenOneIsRemoved()
        {
            // Both tracks belong to object 20 under owner 10. Removing the Visible track must
            // leave Color listed when the owner set {10} is queried.
            var data = new AnimationData(AnimationData.eAnimationDataType.eAnimation, 1, "Anim");
            var visible = ObjectPropertyID.CreateInstance(20, PropertyID.ePropertyOwnerType.McEntity, "Visible");
            var color = ObjectPropertyID.CreateInstance(20, PropertyID.ePropertyOwnerType.McEntity, "Color");
            Assert.True(data.CreatePropertyTrack(visible, 10, "Owner", "Visible", PropertyTrackValue.CreateInstance(true), PropertyTrackValue.CreateInstance(false)));
            Assert.True(data.CreatePropertyTrack(color, 10, "Owner", "Color", PropertyTrackValue.CreateInstance(1.0), PropertyTrackValue.CreateInstance(2.0)));

            Assert.True(data.RemovePropertyTrack(visible));

            Assert.Equal(new[] { color }, data.GetAllProperties(new HashSet<long> { 10 }));
        }
    }
}
