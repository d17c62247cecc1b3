/*
 * Drives the aluminum parameter grid: it shows defaults, hides rows until the options that need
 * them are on, and builds a Template only once something is edited. After each edit, ClearTemplate
 * makes the edited builder the grid's base, so the next edit builds on it. The final builder is
 * then written and read into a fresh one.
 */
using System.IO;
using IXRARIX.Design.Members;
using IXRARIX.Design.Members.Aluminum;
using Xunit;

namespace VisualAnalysis.Tests.Design.Aluminum
{
    public class UIAluminumParametersTests
    {
        [Fact]
        public void GridEditsReachTheTemplateAndAreSavedAndReadBack()
        {
            // With no loads or results both methods make sense, and LRFD is taken.
            var ui = new UIAluminumParameters(new AluminumParameters.Builder(LoadCaseSummary.Default), new double[0]);
            Assert.Equal(AluminumCodes.Specification.ADM2015_LRFD, ui.Specification);
            // EnumConverter pairs each display name with its value, here the ASD choice.
            Assert.Equal("ADM 2015 ASD", Assert.Single(ui.EnumConverter("Specification"), p => p.Value.Equals(AluminumCodes.Specification.ADM2015_ASD)).Key);
            // Cb stays hidden until its override is on, and StartFraction until the heat-affected
            // zone uses fractions.
            Assert.False(ui.Visible(nameof(ui.Cb), "Overrides"));
            Assert.False(ui.Visible(nameof(ui.StartFraction), "Aluminum"));

            // An alloy edit alone makes a template that carries it.
            ui.MaterialOverrides.Fty = 30;
            var edited = (AluminumParameters.Builder)ui.Template;
            Assert.Equal(30, edited.MaterialOverrides.Fty);
            // Passing the edited builder back makes it the base, so Template is null again until
            // the next edit.
            ui.ClearTemplate(edited);
            Assert.Null(ui.Template);

            ui.HeatAffected = HeatAffectedZone.ZoneType.Fractions;
            // Each edit is cleared into the base in turn, so the three edits accumulate in the
            // last template.
            ui.ClearTemplate(ui.Template);
            ui.StartFraction = 0.25;
            ui.ClearTemplate(ui.Template);
            ui.OverrideCb = true;
            edited = (AluminumParameters.Builder)ui.Template;
            ui.ClearTemplate(edited);
            Assert.True(ui.Visible(nameof(ui.StartFraction), "Aluminum"));
            Assert.True(ui.Visible(nameof(ui.Cb), "Overrides"));

            var stream = new MemoryStream();
            edited.Write(new BinaryWriter(stream));
            stream.Position = 0;
            var read = new AluminumParameters.Builder(LoadCaseSummary.Default);
            read.Read(new BinaryReader(stream), null);
            Assert.Equal(HeatAffectedZone.ZoneType.Fractions, read.HeatAffectedZone.Type);
            Assert.Equal(0.25, read.HeatAffectedZone.StartFraction);
            // Turning the override on leaves Cb at 1.0, and that value is saved and read back.
            Assert.Equal(1.0, read.Cb);
            Assert.Equal(edited.MaterialOverrides, read.MaterialOverrides);
            // The read stops exactly at the end of the written bytes.
            Assert.Equal(stream.Length, stream.Position);
        }
    }
}
