namespace IXRARIX.Design.Members.Concrete
{
    /// <summary>
    /// Reinforcing bar sizes: US customary (#3 to #18) and metric (10M to 55M). The numbers are
    /// saved in project files.
    /// </summary>
    public enum RebarSize
    {
        Number3 = 3,
        Number4 = 4,
        Number5 = 5,
        Number6 = 6,
        Number7 = 7,
        Number8 = 8,
        Number9 = 9,
        Number10 = 10,
        Number11 = 11,
        Number14 = 14,
        Number18 = 18,
        Metric10 = 110,
        Metric15 = 115,
        Metric20 = 120,
        Metric25 = 125,
        Metric30 = 130,
        Metric35 = 135,
        Metric45 = 145,
        Metric55 = 155
    }
}
