/// <summary>
/// Puts the game into atomic mode when the player collects it.
/// </summary>
public class AtomicPowerup : RootPowerup {	
	public override void DoAction(){
		GameManager.EnterAtomicMode();
	}
}
