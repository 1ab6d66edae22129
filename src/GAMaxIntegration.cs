/// <summary>
/// Declares a static ListenForImpressions hook whose empty body ignores its callback.
/// </summary>
public class GAMaxIntegration {

    public static void ListenForImpressions (System.Action<string> callback) {
    }

}
