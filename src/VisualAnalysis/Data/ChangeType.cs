namespace IXRARIX.VisualAnalysis.Data
{
    /// <summary>
    /// What kind of change a <see cref="Change"/> announces to the views.
    /// </summary>
    public enum ChangeType
    {
        /// <summary>Nothing changed.</summary>
        None,
        /// <summary>A command ran but did nothing the views need to show.</summary>
        NoAction,
        /// <summary>Everything may have changed.</summary>
        All,
        /// <summary>A project was opened, created or closed, or replaced as a whole.</summary>
        Project,
        /// <summary>The project was opened (the pipeline's progress belongs to a new project).</summary>
        ProjectOpened,
        /// <summary>The project's saved/modified state changed.</summary>
        ProjectState,
        /// <summary>The project was saved.</summary>
        Save,
        /// <summary>Model, load or design data were added, modified or removed.</summary>
        Data,
        /// <summary>The project settings changed.</summary>
        Criteria,
        /// <summary>Design data changed.</summary>
        Design,
        /// <summary>A foundation was designed.</summary>
        FoundationDesign,
        /// <summary>The selection changed.</summary>
        Selection,
        /// <summary>Everything was cleared.</summary>
        Clear,
        /// <summary>The display units changed.</summary>
        Units,
        /// <summary>A window, view or filter changed.</summary>
        Window,
        /// <summary>The grids changed.</summary>
        Grid,
        /// <summary>Background work: the model check finished.</summary>
        ModelCheckDone,
        /// <summary>Background work: the areas were meshed.</summary>
        MeshingDone,
        /// <summary>Background work: the members were meshed (crossings found).</summary>
        MemberMeshingDone,
        /// <summary>Background work: area loads were turned into element loads.</summary>
        AreaLoadsDone,
        /// <summary>Background work: the analysis finished.</summary>
        AnalysisDone,
        /// <summary>Background work: the design checks finished.</summary>
        DesignDone,
        /// <summary>Background work: the result checks finished.</summary>
        ResultCheckDone,
        /// <summary>A report changed.</summary>
        Report,
        /// <summary>A report was created.</summary>
        ReportCreated,
        /// <summary>The report settings changed.</summary>
        ReportSettings,
        /// <summary>The report's tables changed.</summary>
        ReportTables,
        /// <summary>A report table was selected.</summary>
        ReportTableSelect,
        /// <summary>A report style (template) changed.</summary>
        ReportTemplate,
        /// <summary>A text report changed.</summary>
        Text_Report,
        /// <summary>A text report's table changed.</summary>
        Text_Report_Table,
        /// <summary>A text report table's column changed.</summary>
        Text_Report_Column,
    }
}
