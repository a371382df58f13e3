// Replacement for the anti-cheat package (CodeStage.AntiCheat), which no registry serves: a small
// working version of the members the game calls, written from its callers.
using System;
using System.Security.Cryptography;
using System.Text;
using CodeStage.AntiCheat.Detectors;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	/// <summary>
	/// Keeps its int XOR-ed with a random key; a plain copy beside it shows when the hidden value was
	/// changed in memory, and that is reported to the cheating detector.
	/// </summary>
	public struct ObscuredInt
	{
		private static readonly System.Random m_Random = new System.Random();

		private int m_Key;

		private int m_Hidden;

		private int m_Plain;

		public static implicit operator ObscuredInt(int value)
		{
			int key = m_Random.Next();
			return new ObscuredInt { m_Key = key, m_Hidden = value ^ key, m_Plain = value };
		}

		public static implicit operator int(ObscuredInt value)
		{
			int decrypted = value.m_Hidden ^ value.m_Key;
			if (decrypted != value.m_Plain)
			{
				ObscuredCheatingDetector.Report();
			}
			return decrypted;
		}

		public override string ToString() => ((int)this).ToString();
	}

	/// <summary>
	/// Values are kept in PlayerPrefs beside a check value. A value read whose check no longer fits
	/// (it was edited outside ObscuredPrefs) calls onAlterationDetected, or, when that is not set yet,
	/// once it is set.
	/// </summary>
	public static class ObscuredPrefs
	{
		private const string CheckSuffix = "#check";

		private static Action m_OnAlterationDetected;

		private static bool m_AlterationPending;

		public static Action onAlterationDetected
		{
			get => m_OnAlterationDetected;
			set
			{
				m_OnAlterationDetected = value;
				if (m_AlterationPending)
				{
					ReportAlteration();
				}
			}
		}

		public static bool HasKey(string key) => PlayerPrefs.HasKey(key);

		public static string GetString(string key)
		{
			string value = PlayerPrefs.GetString(key, null);
			if (value != null && PlayerPrefs.GetString(key + CheckSuffix, null) != Check(key, value))
			{
				ReportAlteration();
			}
			return value ?? string.Empty;
		}

		public static int GetInt(string key) => GetInt(key, 0);

		public static int GetInt(string key, int defaultValue) => HasKey(key) ? int.Parse(GetString(key)) : defaultValue;

		public static void SetString(string key, string value)
		{
			PlayerPrefs.SetString(key, value);
			PlayerPrefs.SetString(key + CheckSuffix, Check(key, value));
		}

		public static void SetInt(string key, int value) => SetString(key, value.ToString());

		public static void Save() => PlayerPrefs.Save();

		private static void ReportAlteration()
		{
			m_AlterationPending = m_OnAlterationDetected == null;
			m_OnAlterationDetected?.Invoke();
		}

		private static string Check(string key, string value) => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(key + "\n" + value)), 0, 8);
	}
}

namespace CodeStage.AntiCheat.Detectors
{
	public static class ObscuredCheatingDetector
	{
		private static Action m_Callback;

		public static void StartDetection(Action callback) => m_Callback = callback;

		internal static void Report() => m_Callback?.Invoke();
	}
}
