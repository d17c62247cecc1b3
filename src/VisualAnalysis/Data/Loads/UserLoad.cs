/*
 * Holds named user load cases grouped by load source and writes them to binary streams.
 * UserLoadDatabase keeps one shared instance, which LoadUserLoads builds from XML LoadCase
 * elements. Each source's list starts with the shared None entry. Read swaps a freshly read load
 * for the matching database entry when one exists.
 */
using System.Collections.Generic;
using IXRARIX.Data.Load;
using IXRARIX.Core.Utility;
using System.Xml.Linq;
using System.Linq;
using IXRARIX.Data;
using IXRARIX.VisualAnalysis.Data;
using System.IO;

namespace IXRARIX.VisualAnalysis.Data.Loads
{
	//==================================================
	public partial class UserLoad
	{
		//================================================
		private readonly string		mName;
		private readonly LoadSource mSource;
		private readonly double		mPressure;

		//================================================
		public	string		Name				=> mName;
		public	double		PressureMagnitude	=> mPressure;
		public	LoadSource	Source				=> mSource;

		public static readonly UserLoad None = new UserLoad("<none>", LoadSource.Dead_Loads, 0.0001);

		public void Write(BinaryWriter stream)
		{
			// The same integer marker goes before and after the fields, which are written as name,
			// pressure, then source as a short; any reader must follow this order.
			stream.Write(20161020);
			stream.Write(mName);
			stream.Write(mPressure);
			stream.Write((short)mSource);
			stream.Write(20161020);
		}
	}

	//==================================================
	public partial class UserLoadDatabase : BaseDatabase
	{
		private Dictionary<LoadSource, List<UserLoad>> mData;
		private List<string> mNones;

		private static UserLoadDatabase mDB;
		/// <summary>
		/// Asserts if LoadUserLoads has not run yet; each call to LoadUserLoads replaces the
		/// instance.
		/// </summary>
		public	static UserLoadDatabase DB	{ get { Debugging.AssertObject(mDB, "Database not loaded"); return mDB; } }

		public static IReadOnlyList<BaseDataError> LoadUserLoads()
		{
			mDB = new UserLoadDatabase();
			return mDB.ReadDatabase(true);
		}

		public UserLoad FindLoad(LoadSource source, string name)
		{
			if (!mData.ContainsKey(source))
			{
				return null;
			}

			// Names are compared exactly; if one source has duplicate names, the earliest added
			// load wins.
			return mData[source].FirstOrDefault((u) => u.Name == name);
		}

		public IReadOnlyList<string> GetNames(LoadSource source)
		{
			if (!mData.ContainsKey(source))
			{
				// A source with no loads yields mNones rather than a new list.
				return mNones;
			}

			return mData[source].Select((u) => u.Name).ToList();
		}

		public UserLoad Read(BinaryReader stream)
		{
			UserLoad load = new UserLoad(stream);

			// Prefers the database's own instance so a known load maps to one shared object; an
			// unknown load keeps the copy just read.
			return FindLoad(load.Source, load.Name) ?? load;
		}

		public void Write(UserLoad load, BinaryWriter stream)
		{
			load.Write(stream);
		}

		protected override void SetData(bool user, XElement parent, FileInfo fileInfo)
		{
			foreach (var element in parent.Elements("LoadCase"))
			{
				UserLoad load = new UserLoad(element);

				AddLoad(load);
			}
		}

		/// <summary>
		/// Counts load sources, not individual loads.
		/// </summary>
		public override int ItemCount => mData.Count;

		private UserLoad ParseUserLoad(UserLoad load)
		{
			// When LoadHelper is not installed the load is returned unchanged and not stored.
			if (LoadHelper.IsInstalled)
			{
				Debugging.AssertObject(load, "Model load is null");

				if (mData.ContainsKey(load.Source))
				{
					var existingLoad = mData[load.Source].FirstOrDefault((u) => u.Name == load.Name);
					if (existingLoad != null)
					{
						return existingLoad;
					}
				}

				AddLoad(load);
			}

			return load;
		}

		private void AddLoad(UserLoad load)
		{
			Debugging.AssertObject(load, "Null load added");

			// The first load for a source creates its list seeded with None, so None comes before
			// that source's real loads.
			if (!mData.ContainsKey(load.Source))
			{
				mData.Add(load.Source, new List<UserLoad>());
				mData[load.Source].Add(UserLoad.None);
			}

			mData[load.Source].Add(load);
		}
	}
}
