using Xunit;
public class Smoke { [Fact] public void Boots() { Game.Boot("Stage1"); Game.Play("60"); Assert.Equal("Stage1", Game.Scene); } }
