/// <summary>
/// Two states a gimmick can take; normal is 0, so it is the default.
/// </summary>
public enum GimmickState 
{
    normal,
    holding
}
