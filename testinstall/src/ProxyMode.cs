/*
 * Declares three proxy choices: system default, no proxy, or custom.
 */
namespace testinstall
{
    public enum ProxyMode
    {
        Default,
        NoProxy,
        Custom
    }
}
