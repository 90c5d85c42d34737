namespace PelroVo {
    /// <summary>
    /// Option keys of a CardBalanceField, each followed by its value in the attribute's arguments.
    /// </summary>
    public enum Option {
        /// <summary>First list index read.</summary>
        MinIndex,

        /// <summary>Last list index read.</summary>
        MaxIndex,

        /// <summary>Value of a list index that neither the configuration nor the list holds.</summary>
        DefaultValue,

        /// <summary>Added to a list index to make the number in its key: with 1, index 0 reads KEY1.</summary>
        Offset,

        /// <summary>Added to every value read, e.g. -1 turns the configuration's 1-based ids into 0-based ones.</summary>
        Delta,
    }
}
