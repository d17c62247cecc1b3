namespace IXRARIX.FEA.Interop
{
    /// <summary>
    /// How the solver stores the stiffness matrix: as a band (matrixData.mBandWidth) or sparse
    /// (matrixData.mSparseStarts and mSparseColumns).
    /// </summary>
    public enum StiffnessStorageType
    {
        Banded,
        Sparse
    }
}
