/*
 * Draws a structural design member in a 3D view, coloured by its design check results and labelled
 * with text chosen by the design filter. A shared unit-length line mesh and the member preferences
 * are static: they are rebuilt whenever graphics preferences change, or on first use through
 * InitializeClass. RefreshGeometry builds the line-view model from that shared mesh, and
 * SetTransformation places both the line and the cross-section picture between the member's end
 * points, after moving them for framing connections and shrinking. A brace visual for the member
 * lives in a separate layer and is updated, selected and removed alongside this one. Rigid links
 * are hidden and get no label text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Units;
using IXRARIX.Core.Interfaces;
using IXRARIX.UI.Graphics;
using IXRARIX.UI.Utilities;
using IXRARIX.UI.Controls;
using IXRARIX.Design.Results;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.VisualAnalysis.Management;
using IXRARIX.VisualAnalysis.Data.Design;
using IXRARIX.VisualAnalysis.Data.Design.Connections;
using IXRARIX.Design.Members.Results;
using Vector3D = System.Windows.Media.Media3D.Vector3D;
using Point3D = System.Windows.Media.Media3D.Point3D;

namespace IXRARIX.VisualAnalysis.Graphics
{
	public class MemberDesignVisual : VABaseVisual3D
	{
		#region Static Variables
		public static int memberSize ;

		public static Color memberColor;

		/// <summary>
		/// Shared mesh running from (0,0,0) to (0,0,1), so one instance serves every member once
		/// lineViewTransform stretches and places it. It stays null until UpdateStaticObjects runs,
		/// which InitializeClass checks for.
		/// </summary>
		protected static MeshGeometry3D MemberLine = null;
		#endregion

		#region Member Variables
		protected Vector3D extrudeVector ;

		protected DesignMember mDesignMember ;
		#endregion

		#region classes

		/// <summary>
		/// The static initializer runs before UpdateStaticObjects, so memberSize and memberColor
		/// hold their default values here; UpdateStaticObjects replaces this object with one built
		/// from the current preferences.
		/// </summary>
		public static PreferenceData memberPreferences = new PreferenceData(memberSize, Brushes.DimGray, new SolidColorBrush(memberColor), 0.8);

		/// <summary>
		/// Subscribing once at type level means a single preference change rebuilds the shared mesh
		/// and preferences for every instance at the same time.
		/// </summary>
		static MemberDesignVisual()
		{
			BaseGraphics.PreferencesChangedEvent += OnPreferencesChange;
		}

		private static void OnPreferencesChange(object sender, EventArgs args)
		{
            UpdateStaticObjects();
		}

		/// <summary>
		/// Initialize static shared areas.
		/// </summary>
		public static void UpdateStaticObjects()
		{
		    memberSize = IXRARIX.VisualAnalysis.Management.VAGraphicSizes.MemberThickness;
            memberColor = VAColors.MemberColorPreference.ColorValue.ToMediaColor();

            memberPreferences = new PreferenceData(memberSize, Brushes.DimGray, new SolidColorBrush(memberColor), 0.8);
			MemberLine = Line(new Point3D( 0,0,0 ) , new Point3D( 0,0,1 ), memberSize, 4, true, true);
			// Positions and indices are frozen before texture coordinates are attached, and the
			// mesh as a whole is frozen only after those coordinates are filled in, because a
			// frozen WPF object can no longer be changed.
			MemberLine.Positions.Freeze();
			MemberLine.TriangleIndices.Freeze();
			MemberLine.TextureCoordinates = new PointCollection();

			// The first half of the positions gets texture coordinate (0,0) and the second half
			// gets (1,1). For example, with 8 positions, indices 0 to 3 map to (0,0) and 4 to 7
			// map to (1,1).
			int half = MemberLine.Positions.Count / 2;
			int i = 0;
			foreach ( Point3D point in MemberLine.Positions )
			{
				double xy = 0.0;
				if ( i >= half )
				{
					xy = 1.0;
				}
				Point p = new Point(xy, xy );
				i++;
				MemberLine.TextureCoordinates.Add( p );
			}
			
			MemberLine.Freeze();

			UpdateStaticBrushes();
		}

		#endregion

		#region Construction and Initialization

		/// <summary>
		/// The brace visual is created against braceLayer, which is kept so RemoveFromLayers can
		/// later take it out of that same layer. The line view uses pixel-sized XY scaling with a
		/// large selection expander, and the picture view uses the real shape with a small one.
		/// Both transforms receive the same end points in SetTransformation.
		/// </summary>
		public MemberDesignVisual( DesignMember m, VisualObjectType type, GraphicObjectLayer myLayer, GraphicObjectLayer braceLayer)
			:base( m, type, myLayer )
		{
			mDesignMember = m;
			this.mBraceLayer = braceLayer;
            mBraces = new MemberBraceVisual(m, braceLayer);

			lineViewTransform = new VisualTransform(VisualTransform.ETTransformType.PIXEL_XY_TRANSFORM |
			                                        VisualTransform.ETTransformType.LINE_TRANSFORM |
			                                        VisualTransform.ETTransformType.OFFSET_TRANSFORM |
			                                        VisualTransform.ETTransformType.BIG_SELECTION_XY_EXPANDER);

			pictureViewTransform = new VisualTransform(VisualTransform.ETTransformType.SHAPE_LINE_TRANSFORM |
			                                           VisualTransform.ETTransformType.SMALL_SELECTION_XY_EXPANDER |
			                                           VisualTransform.ETTransformType.OFFSET_TRANSFORM);
		}

        /// <summary>
        /// Initializes the shared static graphics the first time they are needed.
        /// </summary>  
        protected override void InitializeClass()
        {
            if (MemberLine == null)
                UpdateStaticObjects();
        } 

        protected override PreferenceData Preferences
		{
			get 
			{
				return memberPreferences;
			}
		}

        #endregion

        #region Graphics

        /// <summary>
		/// Remove our Graphic Object from the layer.
		/// </summary>
		public override void RemoveFromLayers()
		{
			base.RemoveFromLayers ();
            mBraceLayer.Children.Remove(mBraces);
		}

		/// <summary>
		/// Recolours the member from its check results, then rebuilds the picture-view model from
		/// the member's outline mesh with ends. It reuses the existing GeometryModel3D when one is
		/// present.
		/// </summary>
		private void SetupCrossSection()
		{
			ReplaceNormalBrush(MemberTextureBrush());

			// This vector is used only to assert that the member has a nonzero length before its
			// outline is built.
			Vector3D memberVector = new Vector3D();
			memberVector.X = mDesignMember.Member.X;
			memberVector.Y = mDesignMember.Member.Y;
			memberVector.Z = mDesignMember.Member.Z;
			Debugging.AssertCondition( memberVector.Length > 0, "zero length graphic member?" );

			if(pictureViewObject == null)
				pictureViewObject = new GeometryModel3D();

            Member member = mDesignMember.Member;

            // If the design member is showing an unsynced shape, we clone out the member section:
            if (mDesignMember.HasUnSyncedSection)
            {
                // The copy is passed only to the outline lookup, so the stored member keeps its
                // own section while the displayed design section is drawn.
                member = new Member(member);
                member.Section = new MemberSection(mDesignMember.Section);
            }

            MeshGeometry3D visual = MemberShapeController.GetOutlineInformation(member).MeshGeometryWithEnds;

            pictureViewObject.Geometry = visual;

			pictureViewObject.Material = Material;
			pictureViewObject.Transform = pictureViewTransform.Transform;

			// Clearing before adding means repeated calls leave exactly one model in the picture
			// view.
			pictureViewVisuals.Children.Clear();

			pictureViewVisuals.Children.Add(pictureViewObject);
		}

        /// <summary>
        /// While this is true, the Shape case of SetTransformation does not rebuild the
        /// cross-section, so any Shape transformation that happens during a refresh skips that
        /// work.
        /// </summary>
        bool refreshing;
        protected override void RefreshGeometry()
		{
            refreshing = true;
            
            // Only the line-view qualities rebuild the line model here; in other qualities the
            // existing children of lineViewVisuals are left as they are.
            if (DrawingQuality == GraphicObjectLayer.DrawingQualityType.LINE_VIEW_QUALITY || DrawingQuality == GraphicObjectLayer.DrawingQualityType.TRANSPARENT_LINE_VIEW_QUALITY)
            {
                lineViewVisuals.Children.Clear();

                GeometryModel3D line = new GeometryModel3D();
                // SetMaterial is called before Material is read so that the new line picks up the
                // current material.
                this.SetMaterial(false);
                line.Material = Material;
                line.Geometry = MemberLine;
                line.Transform = lineViewTransform.Transform;
                lineViewVisuals.Children.Add(line);
            }

            mBraces.Update();
            
            // NOTE: Base here RE-CREATES the graphics appearance.           
			base.RefreshGeometry();

            refreshing = false;
		}

		#endregion

		#region Transformations

		/// <summary>
		/// Everything runs the base call, then recurses into Shape and then Position. Each
		/// recursion repeats the freeze and the base call with its own change type.
		/// </summary>
		protected override void SetTransformation(ETGraphicChangeType type=ETGraphicChangeType.Everything)
		{
			Transform.Freeze();

			base.SetTransformation(type);
			if(type == ETGraphicChangeType.Everything)
			{
				SetTransformation(ETGraphicChangeType.Shape);
				SetTransformation(ETGraphicChangeType.Position);
			}
			else switch(type)
			{
				case ETGraphicChangeType.Position:
					var member = mDesignMember.Member;
					// The deltas are taken from the unadjusted centre-line ends (parameters 0 and
					// 1), so the shrink below uses the full length even after the framing shifts
					// have moved the ends.
					Point3D head = VABaseVisual3D.MemberCenterLineLocation(member, 0);
					Point3D tail = VABaseVisual3D.MemberCenterLineLocation(member, 1);
					double xD = tail.X - head.X;
					double yD = tail.Y - head.Y;
					double zD = tail.Z - head.Z;
					double shrinkFactor = 0.05;

					CxnType? startConnectionType = GetConnectionType(member, true);
					CxnType? endConnectionType = GetConnectionType(member, false);

					if (startConnectionType != null && ConnectionEnums.IsFraming(startConnectionType.Value) && VADesignFilter.Filter.ShowConnections)
					{
                        // The shift is the member vector scaled by (1 − F/L), so member minus
                        // shift is a vector of length F along the member. For example, with L = 10
                        // and F = 0.5, shift = 0.95·member and the head moves 0.5 toward the tail.
                        // The tail moves back by the same amount below.
                        IXRARIX.Core.Geometry.Vector3D shift = member.WithMultiply(1 - FramingCxnShiftFactor / member.Length);
						head.X += member.X - shift.X;
						head.Y += member.Y - shift.Y;
						head.Z += member.Z - shift.Z;
					}

					if (endConnectionType != null && ConnectionEnums.IsFraming(endConnectionType.Value) && VADesignFilter.Filter.ShowConnections)
					{
						IXRARIX.Core.Geometry.Vector3D shift = member.WithMultiply(1 - FramingCxnShiftFactor / member.Length);
						tail.X -= member.X - shift.X;
						tail.Y -= member.Y - shift.Y;
						tail.Z -= member.Z - shift.Z;
					}

					// Each end moves inward by 5% of the original head-to-tail span. For a member
					// 10 long, each end moves 0.5, on top of any framing shifts.
					if (VADesignFilter.Filter.ShrinkMembers)
					{
						head.X += xD * shrinkFactor;
						head.Y += yD * shrinkFactor;
						head.Z += zD * shrinkFactor;

						tail.X -= xD * shrinkFactor;
						tail.Y -= yD * shrinkFactor;
						tail.Z -= zD * shrinkFactor;
					}

					// Both views get the same end points and the same local Y orientation, so the
					// line and the cross-section overlap.
					lineViewTransform.UpdateLineLocation(head, tail, MemberVisual.SectionToMemberLocalY(member));
					pictureViewTransform.UpdateLineLocation(head, tail, MemberVisual.SectionToMemberLocalY(member));
					break;
				case ETGraphicChangeType.Shape:
                    // The cross-section is rebuilt only in standard quality and only outside
                    // RefreshGeometry.
                    if (DrawingQuality == GraphicObjectLayer.DrawingQualityType.STANDARD_VIEW_QUALITY && refreshing == false)
						SetupCrossSection();
					break;
			}
		}

		#endregion

		#region Update and Text

		/// <summary>
		/// The cross-section and its brush are rebuilt before the base update, and the braces are
		/// updated after it.
		/// </summary>
		public override void Update()
		{
            SetupCrossSection();
            base.Update();
            mBraces.Update();
		}

		/// <summary>
		/// The checks are ordered: an error brush first, then the failed brush when unity exceeds
		/// the group's success limit (1 when there is no group or no parameters), then the warning
		/// brush, and otherwise a colour interpolated from the contour stops. A member with no
		/// check gets the ungrouped brush or the no-results brush.
		/// </summary>
		public Brush MemberTextureBrush()
		{
            DesignMember member = (DesignMember)DataObject;
			MemberCheck check = member.Check;
			DesignGroup group = VA.Controller.Project.Design.FindGroup(member);

			if (check != null)
			{
				// Code assumes that lower is better
				double unity = check.WorstUnity;
                if ( check.HasError() )
                    return errorBrush;

				double limit = group?.Parameters?.UnitySuccessLimit ?? 1;
				if (unity > limit )
					return DesignContourBar.FailedBrush; // red
				if (check.HasWarning())
					return DesignContourBar.WarningBrush;

				// Unity is clamped to the range 0 to 1 before the stop lookup. Last() and First()
				// throw when no stop lies on that side, so the stops must span the clamped value.
				if (unity < 0) 
				{
					unity = 0;
				} 
				else if (unity > 1) 
				{
					unity = 1;
				}

				GradientStop lower = DesignContourBar.CurrentStops.Where(n => n.Offset <= unity).OrderBy(n => n.Offset).Last();
				GradientStop upper = DesignContourBar.CurrentStops.Where(n => n.Offset >= unity).OrderBy(n => n.Offset).First();

				// With stops at 0.5 and 1.0 and unity 0.8, ratio = 0.3/0.5 = 0.6, and each scRGB
				// channel is lower + 0.6·(upper − lower). When unity sits exactly on a stop, lower
				// and upper are the same stop and ratio stays 0, so no division by zero occurs.
				float ratio = 0;
				if ( lower.Offset != upper.Offset )
				{
					ratio = (float)((unity-lower.Offset) / (upper.Offset - lower.Offset) );
				}

				float a, r, g, b;
				a = (float)(((upper.Color.ScA - lower.Color.ScA) * ratio) + lower.Color.ScA );
				r = (float)(((upper.Color.ScR - lower.Color.ScR) * ratio) + lower.Color.ScR );
				g = (float)(((upper.Color.ScG - lower.Color.ScG) * ratio) + lower.Color.ScG );
				b = (float)(((upper.Color.ScB - lower.Color.ScB) * ratio) + lower.Color.ScB );
				return new SolidColorBrush( Color.FromScRgb(a, r, g, b ) );
			} 

			if (group == null)
				return ungroupedBrush;
			else
				return DesignContourBar.NoResultsBrush;
		}

		public void SetTexture(Brush brush)
		{
			ReplaceNormalBrush(MemberTextureBrush());
		}

        /// <summary>
        /// Produces at most one MemberText at the member's centre line, with one or two paragraph
        /// lines depending on which buffers are non-empty. It returns an empty list when both
        /// buffers are empty.
        /// </summary>
        public override List<GraphicText> Text
        {
            get
            {
                List<GraphicText> texts = new List<GraphicText>();

                string buf1, buf2;
                GetMemberPropertyBuffers(out buf1, out buf2);
                if (buf1.Length > 0 || buf2.Length > 0)
                {
                    MemberText memberText = new MemberText(MemberCenterLine( mDesignMember.Member ));
                    // Standard quality spaces the lines at 1.25 times the longest side of the
                    // section outline, in model units. Other qualities derive the spacing from
                    // pixel sizes instead.
                    if (DrawingQuality == GraphicObjectLayer.DrawingQualityType.STANDARD_VIEW_QUALITY)
                        memberText.LineSpacing = mDesignMember.Section.DrawingGeometry.OutlinePolygon(0).LongestSide * 1.25;
                    else
                        memberText.LineSpacing = Preferences.PixelSize * BaseGraphics.PixelSize * 2;

                    memberText.Vector = mDesignMember;
                    if (buf1.Length > 0 && buf2.Length > 0)
                    {
                        memberText.Paragraph = new string[2];
                        memberText.Paragraph[0] = buf1;
                        memberText.Paragraph[1] = buf2;
                        texts.Add(memberText);
                    }
                    else if(buf1.Length > 0)
                    {
                        memberText.Paragraph = new string[1];
                        memberText.Paragraph[0] = buf1;
                        texts.Add(memberText);
                    }
                    else if(buf2.Length > 0)
                    {
                        memberText.Paragraph = new string[1];
                        memberText.Paragraph[0] = buf2;
                        texts.Add(memberText);
                    }
                }
                return texts;
            }
        }

        /// <summary>
        /// Items are appended in a fixed order: name, group, design shape, material, shape, then
        /// unity. buf1Index is passed by reference to every addToBuffers call, so any change one
        /// call makes carries over to the next.
        /// </summary>
        private void GetMemberPropertyBuffers(out string buf1, out string buf2)
        {
            buf1 = "";
            buf2 = "";

            // Rigid links leave both buffers empty, so Text returns no label for them.
            if (mDesignMember.Member.IsARigidLink)
                return;

            int buf1Index = 1;

            VADesignFilter filter = VADesignFilter.Filter;
            if (filter.ShowMemberName)
            {
				string name = mDesignMember.Name;
                addToBuffers(ref buf1, ref buf2, 256, ref buf1Index, name);
            }

            DesignGroup group = VA.Controller.Project.Design.FindGroup(mDesignMember);

            if (filter.ShowDesignGroupNames && group != null)
            {
                addToBuffers(ref buf1, ref buf2, 256, ref buf1Index, group.Name);
            }

			if (filter.ShowDesignShape)
            {
				addToBuffers(ref buf1, ref buf2, 256, ref buf1Index, mDesignMember.SectionName);
            }

			if (filter.ShowMemberMaterial)
            {
				addToBuffers(ref buf1, ref buf2, 256, ref buf1Index, mDesignMember.Material.ShortName);
            }

            if (filter.ShowShape)
            {
                addToBuffers(ref buf1, ref buf2, 256, ref buf1Index, mDesignMember.SectionName);
            }

			string unity;

            // ShowAll labels every member that has a check. MaxInGroup labels only members whose
            // worst unity equals the group maximum, and unchecked members count as 0. For example,
            // with unities 0.4 and 0.9 plus one unchecked member, only the 0.9 member is labelled;
            // if no member is checked, the maximum is 0 but null never equals it, so none is
            // labelled.
            if (filter.UnityDisplayType == VADesignFilter.ETUnityDisplayType.ShowAll)
            {
				MemberCheck check = ((DesignMember)DataObject).Check;
                if (check != null)
                {
					unity = mDesignMember.PrintMaxUnity;
					addToBuffers(ref buf1, ref buf2, 256, ref buf1Index, unity);

                    if (check.HasWarning())
                        addToBuffers(ref buf1, ref buf2, 256, ref buf1Index, "(Warnings)");
                }
            }
            else if (filter.UnityDisplayType == VADesignFilter.ETUnityDisplayType.MaxInGroup && group != null)
            {
                // Shows Result associated with the largest unity in its group
                double max = group.Max(dp => dp.Check?.WorstUnity ?? 0 );
                if (mDesignMember.Check?.WorstUnity == max)
                {
					unity = mDesignMember.PrintMaxUnity;
					addToBuffers(ref buf1, ref buf2, 256, ref buf1Index, unity);

                    if (mDesignMember.Check.HasWarning())
                        addToBuffers(ref buf1, ref buf2, 256, ref buf1Index, "(Warnings)");
                }
            }
        }

        #endregion

        #region Filter

        public override bool CurrentlyVisible
        {
            get
            {
                // Don't show rigid links on the display:
                if (mDesignMember.Member.IsARigidLink)
                    return false;

                return base.CurrentlyVisible;
            }
        }
    
		public override bool FilterVisible
		{
			get 
			{
				// Don't show rigid links on the display:
				if (mDesignMember.Member.IsARigidLink)
					return false;

				return base.FilterVisible;
			}
		}

		#endregion

		#region Selection

        MemberBraceVisual mBraces;
        GraphicObjectLayer mBraceLayer;

		/// <summary>
		/// Selection state is passed on to the brace visual so it is highlighted together with the
		/// member.
		/// </summary>
		public override void UpdateSelection()
		{
			base.UpdateSelection();
            mBraces.UpdateSelection();
		}

		/// <summary>
		/// Builds a multi-line tooltip. Group, unity, warning and error details appear only for
		/// grouped members, and when a check has both warnings and errors, only the warnings are
		/// listed.
		/// </summary>
		public override string FlyOverText
		{
			get 
			{
				string flyText = "Member: " + dataObject.Name;

                DesignGroup group = VA.Controller.Project.Design.FindGroup(mDesignMember);

                if (group != null)
				{
					flyText += "\n Group: " + group.Name;

					if (mDesignMember.Check != null)
					{
						CheckResult csr = mDesignMember.Check.WorstCheck();
						if (csr != null)
						{
							flyText += "\n Unity Value: ";
							// Case and Offset fall back to "None" when the worst check result
							// carries no point.
							flyText += string.Join("\n", new string[]
								{
									"Unity = " + mDesignMember.Check.WorstUnity.ToString( "F2" ),
									"Limit State = " + csr.CheckTitle,
									"Case = " + ((csr.Point?.Result.Parent.Name) ?? "None"),
									"Offset = " + (csr.Point?.Location.Offset.ShowWithUnit(ETUnit.LENGTH_SMALL_UNIT) ?? "None")
								}.Enumerate());
						}

						if (mDesignMember.Check.HasWarning())
						{
							flyText += "\n Warning(s): ";
							foreach (string s in mDesignMember.Check.Warnings)
							{
								flyText += "\n " + s;
							}
						}
						else if (mDesignMember.Check.HasError())
						{
							flyText += "\n Error(s): ";
							foreach (string s in mDesignMember.Check.Errors)
							{
								flyText += "\n " + s;
							}
						}
					}
					else
					{
						flyText += "\n Design information not yet calculated.";
					}
				}
				else
				{
					flyText += "\n Ungrouped";
				}

				return flyText;
			}
		}

        /// <summary>
        /// Returns true for any error, any warning, or a worst unity above the group's success
        /// limit, which defaults to 1 when there is no group or no parameters. A member with no
        /// check returns false.
        /// </summary>
        public bool HasFailedOrError
        {
            get
            {
                DesignMember member = (DesignMember)DataObject;
                MemberCheck check = member.Check;
                DesignGroup group = VA.Controller.Project.Design.FindGroup(member.Member);

                if (check != null)
                {
                    if (check.HasError())
                        return true;

                    if (check.HasWarning())
                        return true;

                    double unity = check.WorstUnity;
                    
                    double limit = group?.Parameters?.UnitySuccessLimit ?? 1;
                    if (unity > limit)
                        return true;
                }

                return false;
            }
        }
        #endregion

        #region Connection

        /// <summary>
        /// Takes the first checkable connection at the requested end, where end 1 is the start and
        /// end 2 is the end. Its type comes from the connection's group, and the result is null
        /// when that group lookup yields nothing.
        /// </summary>
        private CxnType? GetConnectionType(Member member, bool atStart)
        {
            var conn = VA.Controller.Project.Design.Connections.FirstOrDefault(c => c.Member == member && c.MemberEnd == (atStart ? 1 : 2) && c.CanCheck);
            return GetConnectionType(conn);
        }

        private CxnType? GetConnectionType(Connection connection)
        {
            return GetGroup(connection)?.ConnectionType;
        }

        private ConnectionGroup GetGroup(Connection connection)
        {
            return VA.Controller.Project.Design.FindGroup(connection);
        }
        #endregion
    }
}
