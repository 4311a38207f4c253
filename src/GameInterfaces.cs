/// <summary>
/// Declares three single-method callback interfaces and a delegate that passes a sender and a
/// property name.
/// </summary>
public interface ICardInventoryEventHandler {
	void OnTargetCardClick(ZZDP_UserDeck deck);
}

public interface IQuestSceneManager {
	void OnBattleStart();
}

public interface eff_Interface {
	void Play();
}

public delegate void SROptionsPropertyChanged(object sender, string propertyName);
