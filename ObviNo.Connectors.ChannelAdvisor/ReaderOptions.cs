/*
 * Holds the pull options that PullDataInterop parses; a null number means the option is unset.
 */
namespace ObviNo.Connectors.ChannelAdvisor
{
  public class ReaderOptions
  {
    public string OrderEndpoint { get; set; }
    public int? OrderId { get; set; }
    public int? RecordLimit { get; set; }
  }
}
