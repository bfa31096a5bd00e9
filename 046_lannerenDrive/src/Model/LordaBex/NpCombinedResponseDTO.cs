/*
 * Combines an authorization result and a service-access result into one object.
 */
namespace lanneren.Drive.Model.LordaBex
{
    public class NpCombinedResponseDTO
    {
        public NpAuthResponseResultDTO Authorization { get; set; }
        public NpServiceResponseResultDTO Service { get; set; }
    }
}
