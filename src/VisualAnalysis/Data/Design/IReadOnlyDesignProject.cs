using System.Collections.Generic;
using IXRARIX.VisualAnalysis.Data.Design.Connections;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Data.Design
{
    /// <summary>
    /// The design data of a project, read-only: a design member for every member, a design plate
    /// for every plate and a connection for each member end, and the groups that design them
    /// together (design groups of members, design meshes of plates, connection groups).
    /// </summary>
    public interface IReadOnlyDesignProject
    {
        IReadOnlyList<DesignMember> DesignMembers { get; }

        IReadOnlyList<DesignPlate> DesignPlates { get; }

        IReadOnlyList<Connection> Connections { get; }

        IReadOnlyList<DesignGroup> DesignGroups { get; }

        IReadOnlyList<DesignMesh> DesignMeshes { get; }

        IReadOnlyList<ConnectionGroup> ConnectionGroups { get; }

        /// <summary>
        /// The design member of a member, or null.
        /// </summary>
        DesignMember FindDesignMember(Member member);

        /// <summary>
        /// The design plate of a plate, or null.
        /// </summary>
        DesignPlate FindDesignPlate(Plate plate);

        /// <summary>
        /// The group a member is in, or null.
        /// </summary>
        DesignGroup FindGroup(Member member);

        DesignGroup FindGroup(DesignMember member);

        /// <summary>
        /// The connection group a connection is in, or null.
        /// </summary>
        ConnectionGroup FindGroup(Connection connection);

        /// <summary>
        /// The mesh a plate is in, or null.
        /// </summary>
        DesignMesh FindMesh(DesignPlate plate);

        DesignMesh FindMesh(Plate plate);

        /// <summary>
        /// Some design member has unity checks.
        /// </summary>
        bool HaveMemberChecks { get; }

        bool HavePlateChecks { get; }

        /// <summary>
        /// Some design member is in no group.
        /// </summary>
        bool HaveUngroupedMembers { get; }

        bool HaveUngroupedPlates { get; }

        /// <summary>
        /// True when a new design group may take the name: not blank and not another group's.
        /// </summary>
        bool ValidateMemberGroupName(string name);

        bool ValidatePlateMeshName(string name);

        bool ValidateConnectionGroupName(string name);

        /// <summary>
        /// A name no design group has yet, such as "DG3".
        /// </summary>
        string NextMemberGroupName();

        string NextPlateMeshName();

        string NextConnectionGroupName();
    }
}
