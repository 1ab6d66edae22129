/// <summary>
/// Declares a class with no fields, methods or other members.
/// </summary>
public class GAAdMobIntegration {}
