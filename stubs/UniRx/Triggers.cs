// Stand-in for the UniRx library, written from its callers: JumpScript and OneWayWallCollision import
// UniRx.Triggers but use nothing from it.
namespace UniRx.Triggers
{
    public static class ObservableTriggerExtensions { }
}
