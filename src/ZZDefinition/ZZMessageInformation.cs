using UnityEngine;

namespace ZZDefinition
{
	/// <summary>One view-message subscription: the message a panel listens to, the method it runs and the object that holds it.</summary>
	public class ZZMessageInformation
	{
		public string MessageName;
		public string MethodName;
		public GameObject Target;

		public ZZMessageInformation(string messageName, string methodName, GameObject target)
		{
			MessageName = messageName;
			MethodName = methodName;
			Target = target;
		}
	}
}
