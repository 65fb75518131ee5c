/*
 * Lazily loads data of type T through a subclass hook on the first read of Data, and ignores save
 * requests until a load has succeeded.
 */
using System;
using UnityEngine;

namespace CalraNex
{
	public abstract class GenericDataRepository<T>
	{
		private bool _isInitialized;

		protected T _data;

		protected GenericDataRepository()
		{
			_isInitialized = false;
		}

		public T Data
		{
			get
			{
				// A subclass that leaves _data null makes every read load again.
				if (_data != null)
				{
					return _data;
				}

				LoadData();
				return _data;
			}
		}

		public void SaveData()
		{
			if (!_isInitialized)
			{
				return;
			}

			SaveDataSpecific();
		}

		private void LoadData()
		{
			try
			{
				LoadDataSpecific();
				// Stays false when loading throws, so later SaveData calls keep being skipped.
				_isInitialized = true;
			}
			catch (Exception e)
			{
				Debug.LogError("Exception when loading data into repository: " + e.Message);
				throw e;
			}
		}

		protected abstract void LoadDataSpecific();

		protected abstract void SaveDataSpecific();
	}
}
