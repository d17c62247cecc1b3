/*
 * Checks the dynamic analyses against hand formulas on small plane models. The helpers build
 * members of the solid 6 in square section, fix supports, put a mass on a column top and return
 * its lateral stiffness. Each test then adds a mode shape, time history, response spectrum or
 * moving load case and reads the results. Results waits for the project's pipeline task before
 * copying the results, so every test reads results only through it. Tolerances are loose where the
 * mesh or time step limits accuracy and tight where the answer is plain statics.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Data.Load;
using IXRARIX.Data.Management;
using IXRARIX.FEA;
using IXRARIX.VisualAnalysis;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Data.Results;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.VisualAnalysis.Management;
using VisualAnalysis.Tests.Project;
using Xunit;

namespace VisualAnalysis.Tests.Dynamics
{
    /// <summary>
    /// Mode shapes, time history, response spectrum and moving loads, run through the controller
    /// and the analysis pipeline against closed-form answers.
    /// </summary>
    [Collection("VA controller")]
    public class DynamicsTests : ControllerTest
    {
        /// <summary>
        /// Turns weight density into mass (Gamma × Area / g) and a spectral acceleration into
        /// force.
        /// </summary>
        private const double g = VAProject.GravityAcceleration;

        // A solid 6 x 6 in square (custom section: area and depth): I = 108 in⁴ about either axis.
        private const double Area = 36, Inertia = 108;

        private static IReadOnlyList<ResultCase> Results()
        {
            // Blocks until the pipeline task finishes, so the list holds the results of every case
            // added so far.
            Project.PipelineTask.Wait();
            return C.Project.Results.ToList();
        }

        private static void PlaneFrame() => Criteria(c => c.StructureType = StructureType.PlaneFrame);

        /// <summary>Members along a line in equal parts, all with the square section.</summary>
        private static void Members(IPoint3D from, IPoint3D to, int parts)
        {
            for (int i = 0; i < parts; i++)
            {
                // With parts = 12 on a 120 in column, i = 3 gives a = 0.25 and b = 0.333, so the
                // piece runs from 30 to 40 in, and adjacent pieces share end points.
                double a = i / (double)parts, b = (i + 1) / (double)parts;
                Assert.True(C.AddMember(new Point3D(from.X + a * (to.X - from.X), from.Y + a * (to.Y - from.Y), from.Z + a * (to.Z - from.Z)),
                                        new Point3D(from.X + b * (to.X - from.X), from.Y + b * (to.Y - from.Y), from.Z + b * (to.Z - from.Z)), false));
            }
            // Every member in the model gets the section, not only those just added, so a test
            // must call this before any member that needs another section.
            foreach (var m in Model.Members.ToList())
                Assert.True(C.ModifyMember(m, new Member(m) { Section = new MemberSection("Square", Area, 6) }));
        }

        /// <summary>
        /// Z is ignored and Single throws unless exactly one node lies within 1e-6 of (x, y).
        /// </summary>
        private static Node NodeAt(double x, double y) => Model.Nodes.Single(n => Math.Abs(n.X - x) < 1e-6 && Math.Abs(n.Y - y) < 1e-6);

        /// <summary>A plane cantilever column 120 in tall, fixed at its base, with a mass at its top.</summary>
        private static double Column(double topMass)
        {
            PlaneFrame();
            Members(new Point3D(0, 0, 0), new Point3D(0, 120, 0), 1);
            Support(NodeAt(0, 0), SupportDOFs.Fixed);
            var top = NodeAt(0, 120);
            // The mass goes on the top node, the only mass in the model, which makes the column a
            // single degree of freedom for sway.
            Assert.True(C.ModifyNode(top, new Node(top) { TranslationalMass = topMass }));
            // The lateral stiffness of the cantilever at its top.
            return 3 * Model.Members[0].Material.E * Inertia / Math.Pow(120, 3);
        }

        [Fact]
        public void CantileverFirstFrequencyMatchesTheClosedForm()
        {
            PlaneFrame();
            // Twelve pieces give the distributed mass enough nodes for the first frequency to fall
            // within 2 % of the continuous beam.
            Members(new Point3D(0, 0, 0), new Point3D(0, 120, 0), 12);
            Support(NodeAt(0, 0), SupportDOFs.Fixed);
            AddCase("Dead", LoadSource.Dead_Loads);
            Assert.True(C.AddModeShapeCase(new ModeShapeCase("Modes", 2, "Dead", Cartesian.Y, 0)));

            var modes = Results().OfType<ModeShapeResultCase>().OrderBy(m => m.Mode).ToList();
            var material = Model.Members[0].Material;
            // The member's weight per inch divided by g gives its mass per inch.
            double massPerLength = material.Gamma * Area / g;
            // Uses the first-mode formula of a uniform cantilever, f = 3.516 / (2πL²) × √(EI / m),
            // with L = 120.
            double expected = 3.516 / (2 * Math.PI * 120 * 120) * Math.Sqrt(material.E * Inertia / massPerLength);
            Assert.Equal(2, modes.Count);
            Assert.Equal("Modes Mode1", modes[0].FullName);
            Assert.InRange(modes[0].Frequency, 0.98 * expected, 1.02 * expected);
            Assert.True(modes[1].Frequency > modes[0].Frequency);
            // The first mode sways along X: most of the X mass, none of the Y mass.
            Assert.True(modes[0].ParticipationFactor(Cartesian.X) > 0.5);
            // A Y participation below 1e-6 means the first mode is a pure sway, with no vertical
            // motion.
            Assert.True(modes[0].ParticipationFactor(Cartesian.Y) < 1e-6);
        }

        [Fact]
        public void SingleDegreeOfFreedomStepLoadMatchesTheClosedForm()
        {
            const double mass = 0.05, force = 1.0;
            double k = Column(mass);
            // For an undamped single mass, ω = √(k / m) and the period is 2π / ω.
            double omega = Math.Sqrt(k / mass), period = 2 * Math.PI / omega;
            var th = new TimeHistoryCase
            {
                Name = "Step",
                LoadSource = TimeHistoryCase.ForcingFunctionSource.UserData,
                LoadType = TimeHistoryCase.ForcingFunctionType.AppliedForces,
                UserTimeData = new[] { 0.0, 100.0 },
                UserXFactorData = new[] { 1.0, 1.0 },
                NewmarkDelta = 0,
                TimeSteps = 150,
                TimeStepSize = period / 100
            };
            Assert.True(C.AddTimeHistoryCase(th));
            var load = new NodeLoad(NodeAt(0, 120), th) { Type = NodeLoadType.ForceX, Magnitude = force };
            Assert.True(C.AddLoad(load, th));
            // Applied forces have only X factors; a load along Y follows them as well.
            Assert.True(C.AddLoad(new NodeLoad(NodeAt(0, 120), th) { Type = NodeLoadType.ForceY, Magnitude = -force }, th));

            var steps = Results().OfType<TimeHistoryResultCase>().OrderBy(s => s.Time).ToList();
            // The count is 151 because the results include t = 0 as well as each of the 150 steps.
            Assert.Equal(151, steps.Count);
            foreach (var step in steps)
            {
                // The undamped step response is u = F/k × (1 - cos ωt), peaking at 2F/k, and the
                // tolerance is 0.5 % of that peak.
                double expected = force / k * (1 - Math.Cos(omega * step.Time));
                // The top node is the only one above y = 100.
                double actual = step.NodeResults.Single(n => n.ModelObject.Y > 100).Displacement(GlobalDOF.DX);
                Assert.InRange(actual - expected, -0.005 * 2 * force / k, 0.005 * 2 * force / k);
            }
            // The load along -Y, scaled by the same X factors, leaves the top displaced downward
            // at the end.
            Assert.True(steps.Last().NodeResults.Single(n => n.ModelObject.Y > 100).Displacement(GlobalDOF.DY) < 0);
        }

        [Fact]
        public void ResponseSpectrumBaseShearOfOneModeIsMassTimesSpectralAcceleration()
        {
            // A period of about 1.2 s, on the falling branch Sd1/T of the spectrum.
            const double mass = 0.2;
            double k = Column(mass);
            // The same ω formula gives T = 2π√(m/k).
            double period = 2 * Math.PI * Math.Sqrt(mass / k);
            // One mode is enough here, because the single mass has only one sway mode.
            var modes = new ModeShapeCase("Modes", 1, null, Cartesian.Y, 0);
            Assert.True(C.AddModeShapeCase(modes));
            var spectrum = C.Project.LoadManager.CurrentSpectra[0];
            Assert.True(C.AddResponseCase(new ResponseCase("RS", spectrum, modes)));

            var rs = Results().Single(r => r.FullName == "RS");
            // The DX reaction at the base node is the base shear.
            double shear = rs.NodeResults.Single(n => n.ModelObject.Y < 1).Reaction(GlobalDOF.DX);
            // Multiplying by g shows that the spectrum gives acceleration as a fraction of g, so
            // the shear is m × Sa(T) × g.
            double expected = mass * spectrum.Acceleration(period) * g;
            Assert.InRange(Math.Abs(shear), 0.995 * expected, 1.005 * expected);
        }

        [Fact]
        public void MovingPointLoadInfluenceLineAndEnvelopeMatchTheClosedForm()
        {
            const double span = 240, force = 10;
            PlaneFrame();
            Members(new Point3D(0, 0, 0), new Point3D(span, 0, 0), 2);
            // Pinned at the left and on a roller at the right, the beam is simply supported over
            // 240 in.
            Support(NodeAt(0, 0), SupportDOFs.DX | SupportDOFs.DY);
            Support(NodeAt(span, 0), SupportDOFs.DY);
            // A single-axle truck acts as one moving point load of 10.
            var truck = new Truck("Point", FEATruck.ETTruck.GENERAL_TRUCK, 0, new List<FEAAxleLoad> { new FEAAxleLoad(force, 0) });
            Assert.True(C.AddTruck(truck));
            var left = Model.Members.Single(m => m.MidPoint().X < span / 2);
            var right = Model.Members.Single(m => m.MidPoint().X > span / 2);
            Assert.True(C.AddMovingLoadCase(new MovingLoadCase("ML", truck) { MovingLoadMembers = new[] { left, right }, Direction = MemberLoadDirection.ForceGlobalY }));

            var results = Results();
            var lines = results.OfType<InfluenceLineResultCase>().ToList();
            int points = C.Project.Criteria.LoadSteppingPoints;
            // Each of the two moving-load members gives LoadSteppingPoints influence lines, one
            // per load position.
            Assert.Equal(2 * points, lines.Count);
            for (int i = 0; i < lines.Count; i++)
            {
                // The unit load (up, along +Y) at x along the span.
                double x = (i / points) * span / 2 + (i % points) / (double)(points - 1) * span / 2;
                Assert.Same(i < points ? left : right, lines[i].Member);
                double reaction = lines[i].NodeResults.Single(n => n.ModelObject.X < 1).Reaction(GlobalDOF.DY);
                // The left reaction under a unit load at x is 1 - x/L, negative here because the
                // unit load acts up.
                Assert.Equal(-(1 - x / span), reaction, 6);
                double moment = lines[i].MemberResults.Single(r => r.ModelObject == left).ValueAtOffset(MemberForce.Mz, span / 2);
                // The midspan moment under a unit load at x is x/2 up to midspan and (L - x)/2
                // beyond, so it peaks at 60 when x = 120.
                Assert.Equal(x <= span / 2 ? x / 2 : (span - x) / 2, Math.Abs(moment), 4);
            }
            var high = results.Single(r => r.FullName == "ML High Extreme").MemberResults.Single(r => r.ModelObject == left);
            var low = results.Single(r => r.FullName == "ML Low Extreme").MemberResults.Single(r => r.ModelObject == left);
            double extreme = Math.Max(Math.Abs(high.ValueAtOffset(MemberForce.Mz, span / 2)), Math.Abs(low.ValueAtOffset(MemberForce.Mz, span / 2)));
            // The envelope peak at midspan is P × L / 4 = 10 × 240 / 4 = 600.
            Assert.Equal(force * span / 4, extreme, 4);
        }

        [Fact]
        public void InfluenceDiagramRunsBetweenTheEndsOfItsChain()
        {
            PlaneFrame();
            Members(new Point3D(0, 0, 0), new Point3D(240, 0, 0), 2);
            Support(NodeAt(0, 0), SupportDOFs.DX | SupportDOFs.DY);
            Support(NodeAt(240, 0), SupportDOFs.DY);
            var span = Model.Members.ToList();
            var truck = new Truck("Point", FEATruck.ETTruck.GENERAL_TRUCK, 0, new List<FEAAxleLoad> { new FEAAxleLoad(10, 0) });
            Assert.True(C.AddTruck(truck));
            // The right half first, so both halves of the chain run against their own direction.
            Assert.True(C.AddMovingLoadCase(new MovingLoadCase("ML", truck) { MovingLoadMembers = new[] { span[1], span[0] }, Direction = MemberLoadDirection.ForceGlobalY }));
            Results();
            // The filter takes in the last AnalysisDone change before the influence-line case is
            // made visible.
            VAResultFilter.Filter.OnChange(mUI.Changes.Last(c => c.Type == ChangeType.AnalysisDone));
            VAResultFilter.Filter.VisibleResultCase = C.Project.Results.OfType<InfluenceLineResultCase>().First();

            var info = new InfluenceDiagramInformation("ML");
            Assert.Equal(new[] { span[1], span[0] }, info.Members);
            // The diagram's ends follow the chain's order, so Node1 is the far end at x = 240 and
            // Node2 is the node at x = 0.
            Assert.Same(NodeAt(240, 0), info.Node1);
            Assert.Same(NodeAt(0, 0), info.Node2);
        }
    }
}
