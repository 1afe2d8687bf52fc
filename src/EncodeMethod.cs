/// <summary>
/// Picks how a request body is encoded: as JSON or as form fields.
/// </summary>
public enum EncodeMethod
{
    JSON,
    FORM
}
