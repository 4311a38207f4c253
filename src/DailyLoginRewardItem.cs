/// <summary>One day of the login bonus, as the server sends it: the login count it is given on and the reward.</summary>
public class DailyLoginRewardItem
{
	public int loginCount;
	public int itemCategory;
	public int itemId;
	public int itemNum;
}
