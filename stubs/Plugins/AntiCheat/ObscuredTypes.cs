// Stand-in for Anti-Cheat Toolkit (CodeStage.AntiCheat.ObscuredTypes: ObscuredInt, ObscuredFloat, ObscuredString, ObscuredBool): plain holders of their value.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	/// <summary>An int kept in a wrapper; arithmetic and comparisons go through the implicit conversions.</summary>
	[Serializable]
	public struct ObscuredInt
	{
		[UnityEngine.SerializeField]
		private int value;

		public ObscuredInt(int value)
		{
			this.value = value;
		}

		public static implicit operator ObscuredInt(int value)
		{
			return new ObscuredInt(value);
		}

		public static implicit operator int(ObscuredInt obscured)
		{
			return obscured.value;
		}

		public static ObscuredInt operator ++(ObscuredInt obscured)
		{
			return new ObscuredInt(obscured.value + 1);
		}

		public override string ToString()
		{
			return value.ToString();
		}
	}

	/// <summary>A float kept in a wrapper.</summary>
	[Serializable]
	public struct ObscuredFloat
	{
		[UnityEngine.SerializeField]
		private float value;

		public ObscuredFloat(float value)
		{
			this.value = value;
		}

		public static implicit operator ObscuredFloat(float value)
		{
			return new ObscuredFloat(value);
		}

		public static implicit operator float(ObscuredFloat obscured)
		{
			return obscured.value;
		}

		public override string ToString()
		{
			return value.ToString();
		}
	}

	/// <summary>A bool kept in a wrapper.</summary>
	[Serializable]
	public struct ObscuredBool
	{
		[UnityEngine.SerializeField]
		private bool value;

		public ObscuredBool(bool value)
		{
			this.value = value;
		}

		public static implicit operator ObscuredBool(bool value)
		{
			return new ObscuredBool(value);
		}

		public static implicit operator bool(ObscuredBool obscured)
		{
			return obscured.value;
		}

		public override string ToString()
		{
			return value.ToString();
		}
	}

	/// <summary>A string kept in a wrapper; a null string converts to a null ObscuredString and back.</summary>
	[Serializable]
	public sealed class ObscuredString
	{
		[UnityEngine.SerializeField]
		private string value;

		public ObscuredString()
		{
		}

		public ObscuredString(string value)
		{
			this.value = value;
		}

		public static implicit operator ObscuredString(string value)
		{
			return value == null ? null : new ObscuredString(value);
		}

		public static implicit operator string(ObscuredString obscured)
		{
			return ReferenceEquals(obscured, null) ? null : obscured.value;
		}

		public override string ToString()
		{
			return value;
		}
	}
}
