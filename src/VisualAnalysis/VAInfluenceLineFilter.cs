using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using IXRARIX.VisualAnalysis.Graphics;
using IXRARIX.UI.Graphics;
using IXRARIX.UI.Graphics.Plotting;
using IXRARIX.Core.Utility;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Results;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Core.Units;
using IXRARIX.VisualAnalysis.Management;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.VisualAnalysis
{
	/// <summary>
	/// A filter for an influence line graph
	/// </summary>
	public class VAInfluenceLineFilter : UIPlot
	{
		/// <summary>
		/// The view this filter generates info for
		/// </summary>
		private readonly InfluenceDiagram mView;

		/// <summary>
		/// The results to be plotted.
		/// </summary>
		private readonly List<string> mCurrentResults;

		/// <summary>
		/// The name of the member whose results are to be plotted.
		/// </summary>
		private string mMemberName;

		/// <summary>
		/// The name of the node whose results are to be plotted.
		/// </summary>
		private string mNodeName;

		/// <summary>
		/// The offset from the start of the member whose results are to be plotted.
		/// </summary>
		private double mMemberOffset;

		/// <summary>
		/// Influence line information
		/// </summary>
		private InfluenceDiagramInformation mInformation;

		/// <summary>
		/// The plot style - obtained from mmember plot styles
		/// </summary>
		private VAMemberGraphFilter.PlotStyle mPlotStyle;

		/// <summary>
		/// The moving load case of the influence line.
		/// </summary>
		private string mMovingLoadCase;

		/// <summary>
		/// The name of the various types of influence lines.
		/// </summary>
		public static string[] LineTypeName = new string[] { "Member Result", "Node Result" };

		/// <summary>
		/// Encodes the type of influence line: node or member
		/// </summary>
		private enum InfluenceLineType
		{
			/// <summary>
			/// Influence line that deals with member results
			/// </summary>
			MemberInfluenceLine,

			/// <summary>
			/// Influence line that deals with joint results
			/// </summary>
			NodeInfluenceLine
		}

		/// <summary>
		/// The type of influence line.
		/// </summary>
		private InfluenceLineType mType;

		/// <summary>
		/// The last type of influence line used.
		/// </summary>
		private InfluenceLineType mLastType;

		/// <summary>
		/// Singleton instance of the filter
		/// </summary>
		private static VAInfluenceLineFilter mInstance;

		/// <summary>
		/// Constructs a graph filter.
		/// </summary>
		/// <param name="view">
		/// The view this filter generates info for
		/// </param>
		public VAInfluenceLineFilter( InfluenceDiagram view )
			: base( view )
		{
			// Starts as an out-of-range value so that the first switch to the node type in
			// UpdateType counts as a change and fills the default node results.
			mLastType = (InfluenceLineType)( -1 );
			Debugging.AssertObject( view, "view sent to InfluenceLineFilter" );
			mView = view;
			mCurrentResults = new List<String>();
			mMemberOffset = 0.0;
			// Reset runs before the singleton is published, so it already sees the view and the
			// empty result list; it may set the type, names, offset and plot style from the
			// current selection.
			Reset();
			mInstance = this;
		}

		/// <summary>
		/// The singleton instance of the filter.
		/// </summary>
		/// <returns>
		/// A Filter
		/// </returns>
		[Browsable( false )]
		public static VAInfluenceLineFilter Filter
		{
			get
			{
				Debugging.AssertCondition( mInstance != null, "Null influence line filter" );
				return mInstance;
			}
		}

		/// <summary>
		/// Responds to a change in the project.
		/// </summary>
		public void OnChange( IXRARIX.VisualAnalysis.Data.Change change )
		{
			switch( change.Type )
			{
				case IXRARIX.VisualAnalysis.Data.ChangeType.Project:
				case IXRARIX.VisualAnalysis.Data.ChangeType.Criteria:
					// A new project or new criteria may remove the old moving load case, so it is
					// cleared and the getter picks a valid one again.
					mMovingLoadCase = null;
					Reset();
					break;
				case IXRARIX.VisualAnalysis.Data.ChangeType.Window:
					if( VAResultFilter.Filter.VisibleResultCase != null && VAResultFilter.Filter.VisibleResultCase.Parent != null )
					{
						// Follows the moving load case of the result case currently shown, if it
						// belongs to one.
						mMovingLoadCase = VAResultFilter.Filter.VisibleResultCase.Parent.Name;
					}
					Reset();
					break;
				case IXRARIX.VisualAnalysis.Data.ChangeType.Units:
					Reset();
					break;
				case IXRARIX.VisualAnalysis.Data.ChangeType.Selection:
					// Only the member name is cleared, so the getter picks it again from the new
					// selection. The node name and the plots stay as they are.
					mMemberName = null;
					break;
				case IXRARIX.VisualAnalysis.Data.ChangeType.Data:
				case IXRARIX.VisualAnalysis.Data.ChangeType.AnalysisDone:
					mMovingLoadCase = null;
					Reset();
					break;
			}
		}

		/// <summary>
		/// Current results being plotted.
		/// </summary>
		/// <returns>
		/// List of results
		/// </returns>
		[Browsable( false )]
		public IReadOnlyList<String> CurrentResults
		{
			get
			{
				return mCurrentResults;
			}
		}

		/// <summary>
		/// The header based information for the current diagram.
		/// </summary>
		/// <returns>
		/// The complete graph information
		/// </returns>
		[Browsable( false )]
		public InfluenceDiagramInformation GraphInformation
		{
			get
			{
				if( mInformation == null )
				{
					mInformation = new InfluenceDiagramInformation( mMovingLoadCase );
				}

				return mInformation;
			}
		}
		/// <summary>
		/// The results to be displayed on the graph
		/// </summary>
		/// <param name="resultName">
		/// Name of the result
		/// </param>
		/// <param name="unit">
		/// Unit associated with the result.
		/// </param>
		/// <returns>
		/// A set of data points for the various result cases.
		/// </returns>
		public double[] GetResults( String resultName, out ETUnit unit )
		{
			// There is one slot per result point. Slots for result cases beyond that count are not
			// covered here, and slots with no case stay 0.
			int arraySize = GraphInformation.ResultPoints;
			unit = ETUnit.UNITLESS_UNIT;
			double[] retVal = new double[arraySize];

			int resultCaseIndex = 0;
			foreach( ResultCase rc in GraphInformation.AllResultCases )
			{
				// The unit is overwritten on each pass, so the caller gets the unit from the last
				// case. Any case that is not an influence line case, or an unused result, reports
				// unitless.
				retVal[resultCaseIndex] = GetResult( rc, resultName, out unit );
				++resultCaseIndex;
			}

			return retVal;
		}

		/// <summary>
		/// The data point in a result case.
		/// </summary>
		/// <param name="rc">
		/// The result case being worked with.
		/// </param>
		/// <param name="resultName">
		/// The chosen result.
		/// </param>
		/// <param name="unit">
		/// The unit of the result.
		/// </param>
		/// <returns>
		/// The value of the selected result.
		/// </returns>
		private double GetResult( ResultCase rc, String resultName, out ETUnit unit )
		{
			unit = ETUnit.UNITLESS_UNIT;
			InfluenceLineResultCase ilRes = rc as InfluenceLineResultCase;

			// A result that does not suit the structure or its supports, or a case that is not an
			// influence line case, plots as zero instead of failing.
			if( !isUsed( resultName ) || ilRes == null )
			{
				return 0.0;
			}

			if( mType == InfluenceLineType.MemberInfluenceLine )
			{
				MemberResult result = ilRes.MemberResults.FirstOrDefault( mr => mr.MemberName == MemberName );
				if( result == null )
				{
					return 0.0;
				}

				// An offset outside 0 to the member length gives zero. The setter clamps the
				// offset, but changing the member can leave the old offset past the end of a
				// shorter member.
				if( ( MemberOffset < 0 ) || ( ( result.ModelObject.Length ) < MemberOffset ) )
				{
					return 0.0;
				}
				else
				{
					if( VAMemberGraphFilter.ForceResults.Keys.Contains( resultName ) )
					{
						MemberForce mf = VAMemberGraphFilter.ForceResults[resultName];
						unit = ETUnit.FORCE_UNIT;
						// Mx, My and Mz are moments. Every other member force is reported in force
						// units.
						if( ( mf == MemberForce.Mx ) || ( mf == MemberForce.My ) || ( mf == MemberForce.Mz ) )
						{
							unit = ETUnit.MOMENT_UNIT;
						}

						return result.ValueAtOffset( mf, MemberOffset );
					}
					else if( VAMemberGraphFilter.StressResults.Keys.Contains( resultName ) )
					{
						unit = ETUnit.STRESS_UNIT;
						MemberStress ms = VAMemberGraphFilter.StressResults[resultName];
						return result.ValueAtOffset( ms, MemberOffset );
					}
					else if( VAMemberGraphFilter.DisplacementResults.Keys.Contains( resultName ) )
					{
						unit = ETUnit.LENGTH_SMALL_UNIT;
						MemberDisplacement md = VAMemberGraphFilter.DisplacementResults[resultName];
						return result.ValueAtOffset( md, MemberOffset );
					}
				}
			}
			else if( mType == InfluenceLineType.NodeInfluenceLine )
			{
				NodeResult result = ilRes.NodeResults.FirstOrDefault( mr => mr.NodeName == NodeName );
				if( result != null )
				{
					if( VANodeGraphFilter.ForceResults.Keys.Contains( resultName ) )
					{
						GlobalDOF dof = VANodeGraphFilter.ForceResults[resultName];
						unit = ETUnit.FORCE_UNIT;
						// Rotational reactions are moments. Translational reactions are forces.
						if( ( dof == GlobalDOF.RX ) || ( dof == GlobalDOF.RY ) || ( dof == GlobalDOF.RZ ) )
						{
							unit = ETUnit.MOMENT_UNIT;
						}

						return result.Reaction( dof );
					}
					else if( VANodeGraphFilter.DisplacementResults.Keys.Contains( resultName ) )
					{
						unit = ETUnit.LENGTH_SMALL_UNIT;
						GlobalDOF dof = VANodeGraphFilter.DisplacementResults[resultName];
						return result.Displacement( dof );
					}
				}
			}
			return 0.0;
		}

		/// <summary>
		/// Gets the moving load case to display the diagram from
		/// </summary>
		/// <returns>
		/// The moving case name
		/// </returns>
		[DisplayName( "Moving Load Case" )]
		[StringComboBox]
		[Category( "Graph Details" )]
		public String MovingLoadCase
		{
			get
			{
				// The stored case may no longer have results, for example after a reset. In that
				// case the getter falls back to the first case with results through the setter,
				// which also triggers a reset and a redraw.
				if( !MovingLoadCases.Contains( mMovingLoadCase ) )
				{
					if( !MovingLoadCases.Any() )
					{
						// This text is shown in the combo box when no moving load case has
						// results.
						return "Error!";
					}

					MovingLoadCase = MovingLoadCases[0];
				}

				return mMovingLoadCase;
			}
			set
			{
				if( value != mMovingLoadCase )
				{
					mMovingLoadCase = value;
					Reset();
					OnPropertyChanged( "MovingLoadCase" );
				}
			}
		}

		/// <summary>
		/// Type of the influence line. Can be member or node.
		/// </summary>
		/// <value>
		/// Name of the line type
		/// </value>
		[DisplayName( "Type" )]
		[StringComboBox]
		[Category( "Graph Details" )]
		public String Type
		{
			get
			{
				if( VA.Controller.IsProjectOpen )
				{
					// Guards the index into LineTypeName before it is used. Values below zero,
					// such as an unset type, fall back to the member type.
					if( ( (int)mType < 0 ) || ( (int)mType > LineTypeName.Count() ) )
					{
						mType = InfluenceLineType.MemberInfluenceLine;
					}
				}

				return LineTypeName[(int)mType];
			}

			set
			{
				if( LineTypeName.Contains( value ) )
				{
					// The enum order must match the order of LineTypeName, because the list
					// position is cast straight to the type.
					InfluenceLineType type = (InfluenceLineType)LineTypeName.ToList().IndexOf( value );
					if( mType != type )
					{
						mType = type;
						SetupPlotFilter();
						OnPropertyChanged( "Type" );
					}
				}
			}
		}

		/// <summary>
		/// The node whose results are being displayed on the visual analysis graph.
		/// </summary>
		/// <value>
		/// The name of the node being used for the visual analysis graph.
		/// </value>
		[Description( "The node whose results are being displayed." )]
		[Category( "Graph Details" )]
		[DisplayName( "Node" )]
		[StringComboBox]
		public String NodeName
		{
			get
			{
				if( VA.Controller.IsProjectOpen && VA.Controller.Project.Model.Nodes.Count() > 0 )
				{
					IReadOnlyList<Node> nodes = VA.Controller.Project.Model.Nodes;
					// A null name means nothing has been chosen yet. The first selected node is
					// used, or else the first node in the model.
					if( mNodeName == null )
					{
						if( nodes.Count( m => m.IsSelected ) >= 1 )
						{
							mNodeName = nodes.First( m => m.IsSelected ).Name;
						}
						else
						{
							mNodeName = nodes.ElementAt( 0 ).Name;
						}
					}
				}
				else
				{
					// With no open project or no nodes, the name is cleared so a stale name cannot
					// be used.
					mNodeName = null;
				}
				return mNodeName;
			}

			set
			{
				if( mNodeName != value )
				{
					mNodeName = value;
					SetupPlotFilter();
					OnPropertyChanged( "NodeName" );
				}
			}
		}

		/// <summary>
		/// Member name in the comobo box
		/// </summary>
		[Category( "Graph Details" )]
		[StringComboBox]
		[DisplayName( "Member" )]
		[Description( "The member whose results are being displayed." )]
		public String MemberName
		{
			get
			{
				if( VA.Controller.IsProjectOpen && VA.Controller.Project.Model.Members.Count() > 0 )
				{
					IReadOnlyList<Member> members = VA.Controller.Project.Model.Members;
					// Same fallback as NodeName: the first selected member, or else the first
					// member.
					if( mMemberName == null )
					{
						if( members.Count( m => m.IsSelected ) >= 1 )
						{
							mMemberName = members.First( m => m.IsSelected ).Name;
						}
						else
						{
							mMemberName = members.ElementAt( 0 ).Name;
						}
					}
				}
				else
				{
					mMemberName = null;
				}
				return mMemberName;
			}

			set
			{
				if( mMemberName != value )
				{
					mMemberName = value;
					OnPropertyChanged( "MemberName" );
				}
			}
		}

		/// <summary>
		/// Offset from the start of the member where on the results should be taken.
		/// </summary>
		/// <value>
		/// The member offset. Should be in the bounds of the member.
		/// </value>
		[DisplayName( "Offset" )]
		[Category( "Graph Details" )]
		[Description( "Distance from the start of the member to the location of the influence quantity." )]
		[Units( ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE )]
		public double MemberOffset
		{
			get
			{
				return mMemberOffset;
			}

			set
			{
				if( !DoubleUtility.Equals( value, mMemberOffset ) )
				{
					// Uses the stored member name directly. If no member matches, the value is
					// dropped without notice.
					Member member = VA.Controller.Project.Model.Members.FirstOrDefault( m => m.Name == mMemberName );
					if( member != null )
					{
						double nMemberOffset = value;
						// The value is clamped to 0 to the member length. For a member 12 long, 15
						// becomes 12 and -2 becomes 0.
						DoubleUtility.CorrectForRange( ref nMemberOffset, 0.0, member.Length );

						if( ( nMemberOffset >= 0 ) && ( nMemberOffset <= member.Length ) )
						{
							mMemberOffset = nMemberOffset;
							OnPropertyChanged( "MemberOffset" );
						}
					}
				}
			}
		}

		/// <summary>
		/// Plot style for the diagram. Choose one from the predefined styles or choose your own combination of plots
		/// </summary>
		/// <value>
		/// The name of the plot style
		/// </value>
		[StringComboBox]
		[Description( "Select from a predefined set of graph types." )]
		[Category( "Graph Details" )]
		[DisplayName( "Plot Type" )]
		public String PlotStyleName
		{
			get
			{
				if( VA.Controller.IsProjectOpen )
				{
					// Guards the index into the style name table. An unset or unknown style falls
					// back to the beam force graph.
					if( ( (int)mPlotStyle < 0 ) || ( (int)mPlotStyle > 5 ) )
					{
						mPlotStyle = VAMemberGraphFilter.PlotStyle.BEAM_PF_GRAPH;
					}
				}
				return VAMemberGraphFilter.MemberPlotStyleName[(int)mPlotStyle];
			}

			set
			{
				if( VAMemberGraphFilter.MemberPlotStyleName.Contains( value ) )
				{
					// The style enum order must match the order of MemberPlotStyleName.
					VAMemberGraphFilter.PlotStyle style = (VAMemberGraphFilter.PlotStyle)VAMemberGraphFilter.MemberPlotStyleName.ToList().IndexOf( value );
					if( mPlotStyle != style )
					{
						mPlotStyle = style;
						updateCurrentResultPlots();
						// The event name differs from the property name PlotStyleName. Listeners
						// that compare against the property name will not match it.
						OnPropertyChanged( "PlotStyle" );
					}
				}
			}
		}

		/// <summary>
		/// The first plot if #UIPlot.PlotStyleName is custom
		/// </summary>
		/// <value>
		/// Name of the result
		/// </value>
		[DisplayName( "Plot 1" )]
		[StringComboBox]
		[Category( "Custom Plots" )]
		public String CustomPlot1
		{
			get
			{
				if( mCurrentResults.Count > 0 )
				{
					return mCurrentResults[0];
				}

				return "Not Used";
			}

			set
			{
				// Picking a result that another slot already holds is ignored, so no result
				// appears twice. A new result goes into slot 1, or is appended if the list is
				// shorter.
				if( !mCurrentResults.Contains( value ) )
				{
					if( value == "Not Used" )
					{
						// "Not Used" removes the slot, so later results move up one place. An
						// empty slot is left as it is.
						if( mCurrentResults.Count > 0 ) mCurrentResults.RemoveAt( 0 );
					}
					else if( mCurrentResults.Count < 1 )
					{
						mCurrentResults.Add( value );
					}
					else
					{
						mCurrentResults[0] = value;
					}

					OnPropertyChanged( "CustomPlot1" );
				}
			}
		}

		/// <summary>
		/// The second plot if #UIPlot.PlotStyleName is custom
		/// </summary>
		/// <value>
		/// Name of the result
		/// </value>
		[StringComboBox]
		[Category( "Custom Plots" )]
		[DisplayName( "Plot 2" )]
		public String CustomPlot2
		{
			get
			{
				if( mCurrentResults.Count > 1 )
				{
					return mCurrentResults[1];
				}

				return "Not Used";
			}

			set
			{
				if( !mCurrentResults.Contains( value ) )
				{
					if( value == "Not Used" )
					{
						if( mCurrentResults.Count > 1 ) mCurrentResults.RemoveAt( 1 );
					}
					else if( mCurrentResults.Count < 2 )
					{
						mCurrentResults.Add( value );
					}
					else
					{
						mCurrentResults[1] = value;
					}

					OnPropertyChanged( "CustomPlot2" );
				}
			}
		}

		/// <summary>
		/// The third plot if #UIPlot.PlotStyleName is custom
		/// </summary>
		/// <value>
		/// Name of the result
		/// </value>
		[Category( "Custom Plots" )]
		[StringComboBox]
		[DisplayName( "Plot 3" )]
		public String CustomPlot3
		{
			get
			{
				if( mCurrentResults.Count > 2 )
				{
					return mCurrentResults[2];
				}

				return "Not Used";
			}

			set
			{
				if( !mCurrentResults.Contains( value ) )
				{
					if( value == "Not Used" )
					{
						if( mCurrentResults.Count > 2 ) mCurrentResults.RemoveAt( 2 );
					}
					else if( mCurrentResults.Count < 3 )
					{
						mCurrentResults.Add( value );
					}
					else
					{
						mCurrentResults[2] = value;
					}

					OnPropertyChanged( "CustomPlot3" );
				}
			}
		}

		/// <summary>
		/// The fourth plot if #UIPlot.PlotStyleName is custom
		/// </summary>
		/// <value>
		/// Name of the result
		/// </value>
		[Category( "Custom Plots" )]
		[StringComboBox]
		[DisplayName( "Plot 4" )]
		public String CustomPlot4
		{
			get
			{
				if( mCurrentResults.Count > 3 )
				{
					return mCurrentResults[3];
				}

				return "Not Used";
			}

			set
			{
				if( !mCurrentResults.Contains( value ) )
				{
					if( value == "Not Used" )
					{
						if( mCurrentResults.Count > 3 ) mCurrentResults.RemoveAt( 3 );
					}
					else if( mCurrentResults.Count < 4 )
					{
						mCurrentResults.Add( value );
					}
					else
					{
						mCurrentResults[3] = value;
					}

					OnPropertyChanged( "CustomPlot4" );
				}
			}
		}

		/// <summary>
		/// The fifth plot if #UIPlot.PlotStyleName is custom
		/// </summary>
		/// <value>
		/// Name of the result
		/// </value>
		[Category( "Custom Plots" )]
		[StringComboBox]
		[DisplayName( "Plot 5" )]
		public String CustomPlot5
		{
			get
			{
				if( mCurrentResults.Count > 4 )
				{
					return mCurrentResults[4];
				}

				return "Not Used";
			}

			set
			{
				if( !mCurrentResults.Contains( value ) )
				{
					if( value == "Not Used" )
					{
						if( mCurrentResults.Count > 4 ) mCurrentResults.RemoveAt( 4 );
					}
					else if( mCurrentResults.Count < 5 )
					{
						mCurrentResults.Add( value );
					}
					else
					{
						mCurrentResults[4] = value;
					}

					OnPropertyChanged( "CustomPlot5" );
				}
			}
		}

		/// <summary>
		/// The sixth plot if #UIPlot.PlotStyleName is custom
		/// </summary>
		/// <value>
		/// Name of the result
		/// </value>
		[Category( "Custom Plots" )]
		[DisplayName( "Plot 6" )]
		[StringComboBox]
		public String CustomPlot6
		{
			get
			{
				if( mCurrentResults.Count > 5 )
				{
					return mCurrentResults[5];
				}

				return "Not Used";
			}

			set
			{
				if( !mCurrentResults.Contains( value ) )
				{
					if( value == "Not Used" )
					{
						if( mCurrentResults.Count > 5 ) mCurrentResults.RemoveAt( 5 );
					}
					else if( mCurrentResults.Count < 6 )
					{
						mCurrentResults.Add( value );
					}
					else
					{
						mCurrentResults[5] = value;
					}

					OnPropertyChanged( "CustomPlot6" );
				}
			}
		}
		/// <see cref="UIPlot.ShowDialog"/>
		public override void ShowDialog( String propertyName )
		{
			if( propertyName == "CustomizeDialog" && mView != null )
			{
				mView.DoCustomizeDialog();
			}
		}
		/// <summary>
		/// The available moving load cases
		/// </summary>
		/// <value>
		/// The moving load cases
		/// </value>
		private IReadOnlyList<String> MovingLoadCases
		{
			get
			{
				// Only moving load cases that have at least one result case are listed. Cases that
				// have not been analysed are hidden.
				return VA.Controller.Project.LoadManager.MovingLoadCases.Where( mlc => VA.Controller.Project.Results.Any( res => ( res.Parent != null && res.Parent.Name == mlc.Name ) ) ).Select( mlc => mlc.Name ).ToList();
			}
		}
		/// <see cref="UIPlot.StringDropDownOptions"/>
		public override IReadOnlyList<String> StringDropDownOptions( String propertyName )
		{
			if( VA.Controller.IsProjectOpen )
			{
				if( propertyName == "PlotStyleName" )
				{
					if( VA.Controller.Project.Criteria.StructureType != StructureType.PlaneFrame )
					{
						return VAMemberGraphFilter.MemberPlotStyleName.ToList();
					}
					else
					{
						return VAMemberGraphFilter.PlaneMemberPlotStyleName.ToList();
					}
				}
				else if( propertyName == "Type" )
				{
					return LineTypeName.ToList();
				}
				else if( propertyName == "MovingLoadCase" )
				{
					return MovingLoadCases;
				}
				else if( propertyName == "NodeName" )
				{
					return VA.Controller.Project.Model.Nodes.Select( n => n.Name ).ToList();
				}
				else if( propertyName == "MemberName" )
				{
					return VA.Controller.Project.Model.Members.Select( n => n.Name ).ToList();
				}
				else if( propertyName.Contains( "CustomPlot" ) )
				{
					List<string> custom = new List<string>();
					// The slot number is the last character of the property name, so only slots 1
					// to 9 can be read this way.
					int index = int.Parse( propertyName[propertyName.Length - 1].ToString() );
					List<string> othersSelected = new List<string>();
					// Results held by the other slots are left out, so the dropdown never offers a
					// duplicate. The slot's own current value stays available.
					for( int i = 0; i < mCurrentResults.Count; ++i )
					{
						if( i != ( index - 1 ) )
						{
							othersSelected.Add( mCurrentResults[i] );
						}
					}
					if( mType == InfluenceLineType.MemberInfluenceLine )
					{
						foreach( string result in VAMemberGraphFilter.ForceResults.Keys )
						{
							if( isUsed( result ) && !othersSelected.Contains( result ) )
							{
								custom.Add( result );
							}
						}

						foreach( string result in VAMemberGraphFilter.StressResults.Keys )
						{
							if( isUsed( result ) && !othersSelected.Contains( result ) )
							{
								custom.Add( result );
							}
						}

						foreach( string result in VAMemberGraphFilter.DisplacementResults.Keys )
						{
							if( isUsed( result ) && !othersSelected.Contains( result ) )
							{
								custom.Add( result );
							}
						}
					}
					else if( mType == InfluenceLineType.NodeInfluenceLine )
					{
						foreach( string result in VANodeGraphFilter.ForceResults.Keys )
						{
							if( isUsed( result ) && !othersSelected.Contains( result ) )
							{
								custom.Add( result );
							}
						}

						foreach( string result in VANodeGraphFilter.DisplacementResults.Keys )
						{
							if( isUsed( result ) && !othersSelected.Contains( result ) )
							{
								custom.Add( result );
							}
						}
					}
					// "Not Used" is always the first option, so a slot can be cleared.
					custom.Insert( 0, "Not Used" );
					return custom;
				}
			}
			return new List<String>();
		}
		/// <see cref="UIPlot.Visible"/>
		public override bool Visible( String propertyName, String categoryName )
		{
			if( VA.Controller.IsProjectOpen )
			{
				if( mType == InfluenceLineType.MemberInfluenceLine )
				{
					switch( propertyName )
					{
						case "PlotStyleName":
							return true;
						case "CustomPlot1":
							return mPlotStyle == VAMemberGraphFilter.PlotStyle.CUSTOM_GRAPH;
						case "CustomPlot2":
							// A slot is shown only once the slot before it is filled, so the user
							// fills slots in order.
							return mPlotStyle == VAMemberGraphFilter.PlotStyle.CUSTOM_GRAPH && mCurrentResults.Count > 0;
						case "CustomPlot3":
							return mPlotStyle == VAMemberGraphFilter.PlotStyle.CUSTOM_GRAPH && mCurrentResults.Count > 1;
						case "CustomPlot4":
							return mPlotStyle == VAMemberGraphFilter.PlotStyle.CUSTOM_GRAPH && mCurrentResults.Count > 2;
						case "CustomPlot5":
							return mPlotStyle == VAMemberGraphFilter.PlotStyle.CUSTOM_GRAPH && mCurrentResults.Count > 3;
						case "CustomPlot6":
							return mPlotStyle == VAMemberGraphFilter.PlotStyle.CUSTOM_GRAPH && mCurrentResults.Count > 4;
						case "MemberOffset":
							return true;
						case "MemberName":
							return true;
						case "NodeName":
							return false;
					}
				}
				else if( mType == InfluenceLineType.NodeInfluenceLine )
				{
					switch( propertyName )
					{
						case "PlotStyleName":
							return false;
						case "CustomPlot1":
							return true;
						case "CustomPlot2":
							return mCurrentResults.Count > 0;
						case "CustomPlot3":
							return mCurrentResults.Count > 1;
						case "CustomPlot4":
							return mCurrentResults.Count > 2;
						case "CustomPlot5":
							return mCurrentResults.Count > 3;
						case "CustomPlot6":
							return mCurrentResults.Count > 4;
						case "MemberOffset":
							return false;
						case "MemberName":
							return false;
						case "NodeName":
							return true;
					}
				}

				return base.Visible( propertyName, categoryName );
			}
			return false;
		}
		/// <see cref="UIPlot.OnPropertyChanged"/>
		protected override void OnPropertyChanged( String propertyName )
		{
			base.OnPropertyChanged( propertyName );
			// Every property change redraws the graph at once, even when the influence diagram is
			// not the active view.
			SetupGraph();
		}
		/// <summary>
		/// Method for setting up the graph
		/// </summary>
		private void SetupGraphIfVisible()
		{
			// Reset redraws only when the influence view is active, which avoids work on changes
			// made elsewhere.
			if( BaseGraphics.ActiveViewType == GraphicMode.InfluenceDiagram )
			{
				SetupGraph();
			}
		}
		/// <summary>
		/// Method for setting up the default graph
		/// </summary>
		private void SetupGraph()
		{
			if( mView != null )
			{
				mView.SetupGraph( this, null, 0, 0 );
			}
		}
		/// <summary>
		/// Reset Method for graph filter
		/// </summary>
		private void Reset()
		{
			mCurrentResults.Clear();
			mLastType = (InfluenceLineType)( -1 );
			mMemberName = null;
			mNodeName = null;
			if( VA.Controller.IsProjectOpen )
			{
				// A selected node wins over a selected member. With nothing selected, the type and
				// offset keep their previous values and only the names are cleared.
				if( VA.Controller.Project.Model.Nodes.Count( n => n.IsSelected ) > 0 )
				{
					mType = InfluenceLineType.NodeInfluenceLine;
					mNodeName = VA.Controller.Project.Model.Nodes.FirstOrDefault( n => n.IsSelected ).Name;
				}
				else if( VA.Controller.Project.Model.Members.Count( n => n.IsSelected ) > 0 )
				{
					mType = InfluenceLineType.MemberInfluenceLine;
					mMemberName = VA.Controller.Project.Model.Members.FirstOrDefault( n => n.IsSelected ).Name;
					// A newly selected member starts with its offset at mid-span, so a member 10
					// long is read at 5.
					mMemberOffset = VA.Controller.Project.Model.Members.FirstOrDefault( n => n.IsSelected ).Length / 2.0;
				}

				SetupPlotFilter();
			}
			// The information is rebuilt whenever the moving load case may have changed, because
			// its result cases and point count come from that case.
			mInformation = new InfluenceDiagramInformation( mMovingLoadCase );
			SetupGraphIfVisible();
		}
		/// <summary>
		/// Sets up the allowed graph types
		/// </summary>
		private void SetupPlotFilter()
		{
			UpdateType();
			updateCurrentResultPlots();
		}
		/// <summary>
		/// Ensure the type is appropriate for the results.
		/// </summary>
		private void UpdateType()
		{
			if( mType == InfluenceLineType.MemberInfluenceLine )
			{
				mLastType = mType;
				// A custom style that already has results is left alone. Otherwise the style is
				// picked again to match the framing and the results.
				if( mPlotStyle != VAMemberGraphFilter.PlotStyle.CUSTOM_GRAPH || mCurrentResults.Count == 0 )
				{
					if( !VA.Controller.Project.Model.Members.Any() || !VA.Controller.Project.Results.Any() )
					{
						// With no members or no results there is nothing to choose from, so the
						// beam force graph is used as the base style.
						mPlotStyle = VAMemberGraphFilter.PlotStyle.BEAM_PF_GRAPH;
					}
					Framing framing = Framing.Beam;
					if( VA.Controller.IsProjectOpen )
					{
						if( GraphInformation != null )
						{
							framing = GraphInformation.FramingType;
						}
						if( mPlotStyle != VAMemberGraphFilter.PlotStyle.CUSTOM_GRAPH && mPlotStyle != VAMemberGraphFilter.PlotStyle.DEFLECTIONS_GRAPH )
						{
							// A beam or column style that already matches the framing is kept, so
							// the user's choice between plain force and shear-force graphs
							// survives a reset.
							if( ( mPlotStyle == VAMemberGraphFilter.PlotStyle.BEAM_PF_GRAPH || mPlotStyle == VAMemberGraphFilter.PlotStyle.BEAM_SF_GRAPH ) && framing == Framing.Beam )
							{
								return;
							}
							if( ( mPlotStyle == VAMemberGraphFilter.PlotStyle.COLUMN_PF_GRAPH || mPlotStyle == VAMemberGraphFilter.PlotStyle.COLUMN_SF_GRAPH ) && framing != Framing.Beam )
							{
								return;
							}
							// If no result case has a nonzero My extreme, the plain force graph is
							// used. Otherwise the shear-force variant is used.
							if( !VA.Controller.Project.Results.Any( rc => DoubleUtility.NotZero( rc.MemberExtremes.Forces.My.MostExtreme ) ) )
							{
								if( framing == Framing.Beam )
								{
									mPlotStyle = VAMemberGraphFilter.PlotStyle.BEAM_PF_GRAPH;
								}
								else
								{
									mPlotStyle = VAMemberGraphFilter.PlotStyle.COLUMN_PF_GRAPH;
								}
							}
							else
							{
								if( framing == Framing.Beam )
								{
									mPlotStyle = VAMemberGraphFilter.PlotStyle.BEAM_SF_GRAPH;
								}
								else
								{
									mPlotStyle = VAMemberGraphFilter.PlotStyle.COLUMN_SF_GRAPH;
								}
							}
						}
					}
				}
			}
			else if( mType == InfluenceLineType.NodeInfluenceLine )
			{
				// Node defaults are rebuilt only when the type has just switched to node, or
				// after a reset has cleared the list.
				if( mLastType != mType )
				{
					mLastType = mType;
					mCurrentResults.Clear();
					if( VA.Controller.IsProjectOpen )
					{
						// Each node result is offered only if some result case has a nonzero
						// extreme for it, so components that are zero in every case start
						// unselected.
						if( VA.Controller.Project.Results.Any( rc => DoubleUtility.NotZero( rc.NodeExtremes.ReactionResults.FX.MostExtreme ) ) )
						{
							mCurrentResults.Add( "Force-X" );
						}
						if( VA.Controller.Project.Results.Any( rc => DoubleUtility.NotZero( rc.NodeExtremes.ReactionResults.FY.MostExtreme ) ) )
						{
							mCurrentResults.Add( "Force-Y" );
						}
						if( VA.Controller.Project.Results.Any( rc => DoubleUtility.NotZero( rc.NodeExtremes.ReactionResults.FZ.MostExtreme ) ) )
						{
							mCurrentResults.Add( "Force-Z" );
						}
						if( VA.Controller.Project.Results.Any( rc => DoubleUtility.NotZero( rc.NodeExtremes.ReactionResults.MX.MostExtreme ) ) )
						{
							mCurrentResults.Add( "Moment-X" );
						}
						if( VA.Controller.Project.Results.Any( rc => DoubleUtility.NotZero( rc.NodeExtremes.ReactionResults.MY.MostExtreme ) ) )
						{
							mCurrentResults.Add( "Moment-Y" );
						}
						if( VA.Controller.Project.Results.Any( rc => DoubleUtility.NotZero( rc.NodeExtremes.ReactionResults.MZ.MostExtreme ) ) )
						{
							mCurrentResults.Add( "Moment-Z" );
						}
						if( VA.Controller.Project.Results.Any( rc => DoubleUtility.NotZero( rc.NodeExtremes.DisplacementResults.DX.MostExtreme ) ) )
						{
							mCurrentResults.Add( "Displacement-X" );
						}
						if( VA.Controller.Project.Results.Any( rc => DoubleUtility.NotZero( rc.NodeExtremes.DisplacementResults.DY.MostExtreme ) ) )
						{
							mCurrentResults.Add( "Displacement-Y" );
						}
						if( VA.Controller.Project.Results.Any( rc => DoubleUtility.NotZero( rc.NodeExtremes.DisplacementResults.DZ.MostExtreme ) ) )
						{
							mCurrentResults.Add( "Displacement-Z" );
						}
					}
				}
			}
		}
		/// <summary>
		/// Updates current result plots based on selected graph style.
		/// </summary>
		private void updateCurrentResultPlots()
		{
			// Only member lines take their results from a predefined style. Node lines keep the
			// list that UpdateType or the custom plot setters built.
			if( mType == InfluenceLineType.MemberInfluenceLine )
			{
				if( mPlotStyle != VAMemberGraphFilter.PlotStyle.CUSTOM_GRAPH )
				{
					mCurrentResults.Clear();
					for( int i = 0; i < PlotBase.MAX_SUBGRAPH_COUNT; ++i )
					{
						// Empty cells in the style table mark unused subgraph slots and are
						// skipped, so the list holds only real result names.
						if( VAMemberGraphFilter.Filter.MemberGraphStyleSettings[(int)mPlotStyle, i].Length > 0 )
						{
							mCurrentResults.Add( VAMemberGraphFilter.Filter.MemberGraphStyleSettings[(int)mPlotStyle, i] );
						}
					}
				}
			}
		}
		/// <summary>
		/// Will check whether or not the selected result should be shown based on criteria settings.
		/// </summary>
		/// <param name="result">
		/// The result being considered.
		/// </param>
		/// <returns>
		/// Whether the result should be used.
		/// </returns>
		private bool isUsed( string result )
		{
			if( !VA.Controller.IsProjectOpen )
			{
				return false;
			}

			StructureType structType = VA.Controller.Project.Criteria.StructureType;
			VACriteria criteria = VA.Controller.Project.Criteria;
			Node nodeUnlimited = null;
			// NodeName and MemberName fill themselves in on read, so a node and a member usually
			// resolve whenever the model has them, whatever the current type.
			if( NodeName != null )
			{
				nodeUnlimited = VA.Controller.Project.Model.Nodes.FirstOrDefault( nn => nn.Name == NodeName );
			}
			Member memberUnlimited = null;
			if( MemberName != null )
			{
				memberUnlimited = VA.Controller.Project.Model.Members.FirstOrDefault( mm => mm.Name == MemberName );
			}
			switch( result )
			{
				case "P":
					return memberUnlimited != null;
				case "Vy":
					return memberUnlimited != null && !criteria.IsTrussStructure;
				case "Vz":
					return memberUnlimited != null && structType == StructureType.SpaceFrame;
				case "T":
					return memberUnlimited != null && structType == StructureType.SpaceFrame;
				case "My":
					return memberUnlimited != null && structType == StructureType.SpaceFrame;
				case "Mz":
					return memberUnlimited != null && !criteria.IsTrussStructure;
				case "Fa":
					return memberUnlimited != null;
				case "Fby +Z":
					return memberUnlimited != null && structType == StructureType.SpaceFrame;
				case "Fby -Z":
					return memberUnlimited != null && structType == StructureType.SpaceFrame;
				case "Fbz +Y":
					return memberUnlimited != null && !criteria.IsTrussStructure;
				case "Fbz -Y":
					return memberUnlimited != null && !criteria.IsTrussStructure;
				case "Fc +Y+Z":
					return memberUnlimited != null && structType == StructureType.SpaceFrame;
				case "Fc -Y+Z":
					return memberUnlimited != null && structType == StructureType.SpaceFrame;
				case "Fc +Y-Z":
					return memberUnlimited != null && structType == StructureType.SpaceFrame;
				case "Fc -Y-Z":
					return memberUnlimited != null && structType == StructureType.SpaceFrame;
				case "Fc Max":
					return memberUnlimited != null && !criteria.IsTrussStructure;
				case "Fc Min":
					return memberUnlimited != null && !criteria.IsTrussStructure;
				case "Dx":
					return memberUnlimited != null;
				case "Dy":
					return memberUnlimited != null && !criteria.IsTrussStructure;
				case "Dz":
					return memberUnlimited != null && structType == StructureType.SpaceFrame;
				case "DX":
					return memberUnlimited != null;
				case "DY":
					return memberUnlimited != null;
				case "DZ":
					// DZ applies to any structure that is not planar.
					return memberUnlimited != null && !criteria.IsPlaneStructure;
				case "Force-X":
					// Reactions are offered only in directions the node is supported in.
					// Displacements below are offered only in directions it is free to move in.
					return nodeUnlimited != null && nodeUnlimited.IsSupportedIn( SupportDOFs.DX );
				case "Force-Y":
					return nodeUnlimited != null && nodeUnlimited.IsSupportedIn( SupportDOFs.DY );
				case "Force-Z":
					return nodeUnlimited != null && structType == StructureType.SpaceFrame && nodeUnlimited.IsSupportedIn( SupportDOFs.DZ );
				case "Moment-X":
					return nodeUnlimited != null && structType == StructureType.SpaceFrame && nodeUnlimited.IsSupportedIn( SupportDOFs.RX );
				case "Moment-Y":
					return nodeUnlimited != null && structType == StructureType.SpaceFrame && nodeUnlimited.IsSupportedIn( SupportDOFs.RY );
				case "Moment-Z":
					return nodeUnlimited != null && !criteria.IsTrussStructure && nodeUnlimited.IsSupportedIn( SupportDOFs.RZ );
				case "Displacement-X":
					return nodeUnlimited != null && !nodeUnlimited.IsSupportedIn( SupportDOFs.DX );
				case "Displacement-Y":
					return nodeUnlimited != null && !nodeUnlimited.IsSupportedIn( SupportDOFs.DY );
				case "Displacement-Z":
					return nodeUnlimited != null && structType == StructureType.SpaceFrame && !nodeUnlimited.IsSupportedIn( SupportDOFs.DZ );
			}
			// Every name offered to the custom plot lists must appear in this switch. An unknown
			// name fails the assertion but still returns true, so it stays in the list.
			Debugging.AssertCondition( false, "Bad result string in MemberGraphFilter" );
			return true;
		}
	}
}
