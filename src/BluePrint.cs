/*
 * Wraps a blueprint's static config together with its saved progress data, and derives states such
 * as complete, assembling, assembled and claimed from the part dictionary, the flags and the
 * assemble date. Unlock fills in parts, Assemble starts a timer, Finish ends assembly at once, and
 * Claim needs a finished assembly. Each step checks its state first and fires its event only when
 * it succeeds. Assembly state is read against TimeSyncService.Instance.Now, so it can change
 * between calls without any method running.
 */
using Teldator.Config;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
[Serializable]
public class BluePrint
{
	public Action<BluePrint, int> OnUnlock;

	public Action<BluePrint> OnComplete;

	public Action<BluePrint> OnAssemble;

	public Action<BluePrint> OnClaim;

	public Action<BluePrint> OnFinish;

	[SerializeField]
	private BluePrintConfig config;

	[SerializeField]
	private BluePrintData data;

	/// <summary>
	/// True when every configured part has an entry in data.parts. With no configured parts this is
	/// true, and so is IsEmpty.
	/// </summary>
	public bool IsComplete
	{
		get
		{
			bool flag = true;
			foreach (int part in config.Parts)
			{
				flag &= data.parts.TryGetValue(part, out BluePrintPartData _);
			}
			return flag;
		}
	}

	public bool IsEmpty
	{
		get
		{
			bool flag = true;
			foreach (int part in config.Parts)
			{
				flag &= !data.parts.TryGetValue(part, out BluePrintPartData _);
			}
			return flag;
		}
	}

	public bool IsClaimed => data.claimed;

	public BluePrint(BluePrintConfig config, BluePrintData data)
	{
		this.config = config;
		this.data = data;
	}

	/// <summary>
	/// A part that is already present is ignored and fires no events. Otherwise OnUnlock fires,
	/// then OnComplete if this part finished the set. Any id is stored, but only ids in
	/// config.Parts count toward IsComplete.
	/// </summary>
	public void Unlock(int part)
	{
		if (data.parts.TryGetValue(part, out BluePrintPartData _))
		{
			return;
		}
		data.parts[part] = new BluePrintPartData();
		notifyOnUnlock(part);
		if (IsComplete)
		{
			notifyOnComplete();
		}
	}

	public void Assemble()
	{
		if (!IsAssembled && !IsAssembling && !IsClaimed && IsComplete)
		{
			data.assembleStarted = true;
			// Example: a TimeToAssemble of 90 sets the date 1 minute 30 seconds after the synced
			// now.
			data.assembleDate = TimeSyncService.Instance.Now + new TimeSpan(0, 0, config.TimeToAssemble);
			notifyOnAssemble();
		}
	}

	public IEnumerable<int> MissingParts
	{
		get
		{
			// The found ids are copied into a set when the property is read, but the filter over
			// config.Parts runs lazily and keeps config order.
			IEnumerable<int> excludedIDs = new HashSet<int>(data.parts.Select((KeyValuePair<int, BluePrintPartData> p) => p.Key));
			IEnumerable<int> result = from p in config.Parts
				where !excludedIDs.Contains(p)
				select p;
			return result;
		}
	}

	public IEnumerable<int> FoundParts
	{
		get
		{
			IEnumerable<int> includedIDs = new HashSet<int>(data.parts.Select((KeyValuePair<int, BluePrintPartData> p) => p.Key));
			IEnumerable<int> result = from p in config.Parts
				where includedIDs.Contains(p)
				select p;
			return result;
		}
	}

	public BluePrintConfig Config => config;

	public void Claim()
	{
		if (IsComplete && !IsClaimed && IsAssembled && !IsAssembling)
		{
			data.claimed = true;
			notifyOnClaim();
		}
	}

	public void Finish()
	{
		// Unlike Assemble, this also runs while assembly is in progress; it moves the date to now
		// so that IsAssembled turns true at once.
		if (!IsAssembled && IsComplete && !IsClaimed)
		{
			data.assembleStarted = true;
			data.assembleDate = TimeSyncService.Instance.Now;
			notifyOnFinish();
		}
	}

	public override string ToString()
	{
		return config.ToString();
	}

	private void notifyOnUnlock(int part)
	{
		OnUnlock?.Invoke(this, part);
	}

	private void notifyOnComplete()
	{
		OnComplete?.Invoke(this);
	}

	private void notifyOnClaim()
	{
		OnClaim?.Invoke(this);
	}

	private void notifyOnAssemble()
	{
		OnAssemble?.Invoke(this);
	}

	private void notifyOnFinish()
	{
		OnFinish?.Invoke(this);
	}

	/// <summary>
	/// Negative once the date has passed; before assembly starts, the date is still the 1970
	/// default.
	/// </summary>
	public TimeSpan RemainingAssembleDuration => data.assembleDate - TimeSyncService.Instance.Now;

	public bool IsAssembled
	{
		get
		{
			if (data.assembleStarted)
			{
				return TimeSyncService.Instance.Now >= data.assembleDate;
			}
			return false;
		}
	}

	public bool IsAssembling
	{
		get
		{
			if (data.assembleStarted)
			{
				return TimeSyncService.Instance.Now < data.assembleDate;
			}
			return false;
		}
	}

	public void SetSeen()
	{
		data.parts.Values.ToList().ForEach(delegate(BluePrintPartData bpd)
		{
			bpd.seen = true;
		});
	}

	public bool IsNewPart(int part)
	{
		if (data.parts.TryGetValue(part, out BluePrintPartData value))
		{
			return !value.seen;
		}
		return false;
	}
}
