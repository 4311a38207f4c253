/// <summary>
/// The request has no fields, and the response returns a supporter array.
/// </summary>
public class APISupporterListReq : APIRequest
{
	public APISupporterListReq()
	{}

}


public class APISupporterListRes : APIResponse
{
    public ZZData_Supporter[] supporterList;

	public APISupporterListRes()
	{}	
}
