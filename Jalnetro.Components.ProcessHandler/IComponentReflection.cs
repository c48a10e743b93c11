namespace Jalnetro.Components.Common.ComponentInterfaces
{
    /// <summary>
    /// The contract a component library implements to be hosted. The host answers each pipe
    /// message by calling the component's public method named after the message type, found by
    /// reflection: GET_SELECTED_TEXT calls GetSelectedText(string message), and its return value is
    /// the reply.
    /// </summary>
    public interface IComponentReflection<T>
    {
        void SetLogger(T logger);
    }
}
