/// <summary>
/// The HTTP verbs a request may be sent with, named as the method tokens.
/// </summary>
public enum RequestMethod
{
    GET,
    POST,
    PUT,
    DELETE,
    PATCH
}
