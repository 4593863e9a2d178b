/// <summary>
/// Chooses between push and pull; push is 0, so it is the default.
/// </summary>
public enum PushAction
{
    push,
    pull
}
