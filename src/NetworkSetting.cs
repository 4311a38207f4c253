/*
 * Holds network configuration in an asset loaded lazily from Resources at "Setting/Network" and
 * cached in inst_. Four serialized NetworkInfo sets exist, but Data always returns the production
 * one.
 */
using UnityEngine;

public class NetworkSetting : ScriptableObject
{
	private static NetworkSetting inst_;
	public GameObject connectionView_;
	public float timeout_;

	public string appUrlForLocalServer_ = "http://";
	
	[System.Serializable]
	public class NetworkInfo
	{
		/// <summary>
		/// appUrl_ and resUrl_ are auto-properties, which Unity does not serialize, so they take no
		/// value from the asset.
		/// </summary>
		public string appUrl_{get;set;}
		public string resUrl_{get;set;}
	 	public string maintenanceUrl_ = "http://";
    	public string connectServerFileUrl_ = "http://";

		
	}

    [SerializeField]
    private NetworkInfo develop_ = new NetworkInfo();
	
	[SerializeField]
    private NetworkInfo test_ = new NetworkInfo();

	[SerializeField]
	private NetworkInfo staging_ = new NetworkInfo();
	
	[SerializeField]
    private NetworkInfo production_ = new NetworkInfo();

    public static NetworkSetting Instance
    {
        get 
        {
            if(inst_ == null)
            {
				inst_ = Resources.Load("Setting/Network") as NetworkSetting;
                
            }
            return inst_;
        }
    }

    public static NetworkInfo Data
    {
        get{return Instance.production_;}
    }
}
