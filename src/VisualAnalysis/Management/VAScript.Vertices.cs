using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;

namespace IXRARIX.VisualAnalysis.Management
{
	public partial class VAScript
	{
		/// <summary>
		/// The vertices named in the script, in order (names match ignoring case), or the error
		/// naming the first one that is not in the project or saying that fewer than three were
		/// given.
		/// </summary>
		private static Return<IEnumerable<IPoint3D>> ParseVerts(string[] vertices)
		{
			var points = new List<IPoint3D>();
			foreach (var name in vertices ?? Array.Empty<string>())
			{
				var vertex = VA.Controller.Project.Model.Vertices.FirstOrDefault(v => string.Equals(v.Name, name, StringComparison.InvariantCultureIgnoreCase));
				if (vertex == null)
					return "Could not find " + name + ".";
				points.Add(vertex);
			}

			if (points.Count < 3)
				return "An area needs at least three vertices.";

			return points;
		}
	}
}
