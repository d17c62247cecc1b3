/*
 * Checks the cold-formed and wood parameter grids: which rows they show as options change, and how
 * their builders are saved. Bytes writes a builder to an array, and RoundTrip reads that array
 * into a fresh builder and requires writing the fresh builder to give the same bytes, so no field
 * is lost or changed on the way. Grid edits are cleared into the base one at a time, as in the
 * other parameter grids, before values the grid does not show are set on the builder directly.
 */
using System;
using System.IO;
using IXRARIX.Design.Members;
using IXRARIX.Design.Members.CFS;
using IXRARIX.Design.Members.Wood;
using Xunit;

namespace VisualAnalysis.Tests.Design
{
    public class ColdFormAndWoodParametersTests
    {
        /// <summary>
        /// Returns the raw bytes of Write, so two builders can be compared byte for byte.
        /// </summary>
        private static byte[] Bytes(ParametersBuilder builder)
        {
            var stream = new MemoryStream();
            builder.Write(new BinaryWriter(stream));
            return stream.ToArray();
        }

        /// <summary>
        /// Read what was written into a fresh builder: writing it again gives the same bytes.
        /// </summary>
        private static T RoundTrip<T>(T builder, T fresh) where T : ParametersBuilder
        {
            // The fresh builder may start from other criteria; after Read only the stream decides
            // its contents.
            fresh.Read(new BinaryReader(new MemoryStream(Bytes(builder))), null);
            Assert.Equal(Bytes(builder), Bytes(fresh));
            return fresh;
        }

        [Fact]
        public void ColdFormParametersAreSavedAndTheFlangeRowsShowForABracedFlange()
        {
            // Only allowable loads and no results: LRFD makes no sense, so ASD.
            var asdOnly = new LoadCaseSummary(false, false, false, true);
            var ui = new UIColdFormParameters(new CFSParameters.Builder(asdOnly), Array.Empty<double>());
            Assert.Equal(ColdFormCodes.Specification.AISI_S100_16_ASD, ui.Specification);
            // R and KPhi stay hidden until a braced flange is chosen.
            Assert.False(ui.Visible(nameof(ui.R), "Cold-Formed"));

            ui.BracedFlange = ColdFormCodes.BracedFlange.Bottom;
            ui.ClearTemplate(ui.Template);
            Assert.True(ui.Visible(nameof(ui.KPhi), "Cold-Formed"));
            ui.OverrideCb = true;
            var edited = (CFSParameters.Builder)ui.Template;
            // R and Cmy are set on the builder directly, outside the grid.
            edited.R = 0.7;
            edited.Cmy = 0.85;

            var read = RoundTrip(edited, new CFSParameters.Builder(LoadCaseSummary.Default));
            Assert.Equal(ColdFormCodes.BracedFlange.Bottom, read.BracedFlange);
            // With the Cb override on, Cbz keeps 1.0 and is saved as such.
            Assert.Equal(1.0, read.Cbz);
        }

        [Fact]
        public void AnOverriddenWoodFactorShowsItsValueAndIsSaved()
        {
            var ui = new UIWoodParameters(new WoodParameters.Builder(LoadCaseSummary.Default), Array.Empty<double>());
            // CT is calculated at first, so KM (which only the calculation uses) shows and CT's value does not.
            Assert.True(ui.Visible(nameof(ui.KM), "C-Factors"));
            Assert.False(ui.Visible(nameof(ui.CT), "C-Factors"));

            ui.CTOption = CFactorOption.Override;
            ui.ClearTemplate(ui.Template);
            // Switching CT to Override shows a starting value of 1.0 that can then be edited.
            Assert.Equal(1.0, ui.CT);
            Assert.False(ui.Visible(nameof(ui.KM), "C-Factors"));
            ui.CT = 1.15;
            ui.ClearTemplate(ui.Template);
            ui.EndNotchType = NotchType.TensionFace;
            var edited = (WoodParameters.Builder)ui.Template;
            edited.Fcp = 0.625;
            // CData is rebuilt through With calls: moisture becomes wet and Cr is set to be
            // ignored.
            edited.CData = edited.CData.WithMoisture(WoodMoisture.Wet).WithFactors(edited.CData.Factors.WithOverride(CFactor.Cr, CFactorInfo.Ignore));

            var read = RoundTrip(edited, new WoodParameters.Builder(LoadCaseSummary.Default));
            Assert.Equal(1.15, read.CData.Factors.Info(CFactor.CT).Value);
            Assert.Equal(CFactorOption.Ignore, read.CData.Factors.Info(CFactor.Cr).UseOption);

            // Back to Calculate drops the value.
            ui.ClearTemplate(read);
            ui.CTOption = CFactorOption.Calculate;
            // Returning to Calculate stores no value for CT at all.
            Assert.Null(((WoodParameters.Builder)ui.Template).CData.Factors.Info(CFactor.CT).Value);
        }
    }
}
