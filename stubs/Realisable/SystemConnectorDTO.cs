// Stands in for the host platform: the settings of a connected system.
namespace Realisable.Utils.DTO
{
    public class SystemConnectorDTO
    {
        public string SystemId { get; set; }

        public string UserId { get; set; }

        public string Password { get; set; }

        public string Company { get; set; }
    }
}
