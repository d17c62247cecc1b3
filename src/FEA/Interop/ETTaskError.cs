namespace IXRARIX.FEA.Interop
{
    /// <summary>
    /// Why an analysis task of the solver stopped (FEAStopException.TaskErrorName gives the text).
    /// </summary>
    public enum ETTaskError
    {
        ERROR,
        BAD_MODEL,
        CONVERGENCE_FAILED,
        EIGENVALUES_FAILED,
        MODALSUPERPOSITION_FAILED,
        NONPOSITIVE_DEFINITE_STIFFNESS,
        NOT_ENOUGH_MEMORY_FOR_DECOMPOSITION,
        INTERVAL_HALVING_WAS_REQUIRED,
        EQUATION_SETUP_FAILED,
        RIGIDDIAPHRAGM_FAILED,
        SUPERPOSITION_FAILURE,
        Cancel
    }
}
