namespace lanneren.Drive
{
    /// <summary>
    /// Содержит информацию об организации.
    /// </summary>
    public record OrganizationViewModel
    {
        /// <summary>
        /// Being a record, instances with equal Id, Description and Handle compare equal.
        /// </summary>
        public int Id { get; set; }
        public string Description { get; set; }
        public string Handle { get; set; }
    }
}
