namespace lanneren.Drive
{
    /// <summary>
    /// Current user as the server answers it at /api/lanneren/data/v1/users/current.
    /// </summary>
    public record UserViewModel
    {
        public string Key { get; set; }
        public string Login { get; set; }
        public string Description { get; set; }
        public OrganizationViewModel Organization { get; set; }
    }

    /// <summary>
    /// The current user's restrictions, from /api/lanneren/data/v1/restrictions/users/current.
    /// </summary>
    public record UserRestrictionsViewModel
    {
        public bool IsUserInOrganization { get; set; }
    }
}
