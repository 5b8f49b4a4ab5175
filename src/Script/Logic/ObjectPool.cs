/*
 * ObjectPool tracks every element it has seen in m_All and keeps spare ones on the m_Inactive
 * stack. Get pops a spare or returns null, and Release pushes one back. ObjectPoolCluster keeps
 * one ObjectPool per key, created the first time a key is used. Its Get falls back to
 * InstantiateOne when a pool has no spare item, and it calls the ActionOnGet and ActionOnRelease
 * hooks. Subclasses must supply those three methods.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Script.Logic
{
	public class ObjectPool<T> where T : Object
	{
		/// <summary>
		/// A stack, so the most recently released element is the first one reused.
		/// </summary>
		private readonly Stack<T> m_Inactive = new Stack<T>();
		private readonly List<T> m_All = new List<T>();

		public List<T> All {
			get { return m_All; }
		}

		public int countAll {
			get { return m_All.Count; }
		}
		
		public int countActive {
			// Derived rather than counted: 5 tracked with 2 spare gives 3 active.
			get { return countAll - countInactive; }
		}
		
		public int countInactive {
			get { return m_Inactive.Count; }
		}

		public T Get() {
			if (countInactive == 0) {
				// Null is the signal for the cluster to instantiate a new element.
				return null;
			}
			return m_Inactive.Pop();
		}

		public void Add(T element) {
			// Registers an element that is in use without making it spare.
			if (element == null) {
				return;
			}
			
			m_All.Add(element);
		}

		public void Release(T element) {
			// Releasing an element twice does nothing, though each release scans the stack and the
			// list.
			if (m_Inactive.Contains(element) || element == null) {
				return;
			}
			
			m_Inactive.Push(element);
			
			// An element released without ever being added is adopted here.
			if (!m_All.Contains(element)) {
				m_All.Add(element);
			}
		}

		/// <summary>
		/// Unlike the cluster's Recall, this bypasses any ActionOnRelease hook.
		/// </summary>
		public void Recall() {
			foreach (var item in m_All) {
				Release(item);
			}
		}
		
		public void Clear() {
			m_Inactive.Clear();
			m_All.Clear();
		}

		/// <summary>
		/// Builds a new list of the tracked elements that are not on the spare stack.
		/// </summary>
		public List<T> GetActive() {
			var active = new List<T>();
			foreach (var element in m_All) {
				if (!m_Inactive.Contains(element)) {
					active.Add(element);
				}
			}

			return active;
		}
	}
	
	public abstract class ObjectPoolCluster<Key, Value> : MonoBehaviour where Value : Object
	{
		protected Dictionary<Key, ObjectPool<Value>> pools = new Dictionary<Key, ObjectPool<Value>>();

		public List<Value> All {
			get {
				var all = new List<Value>();
				foreach (var p in pools) {
					all.AddRange(p.Value.All);
				}
				return all;
			}
		}

		public void AddPool(Key key) {
			pools.Add(key, new ObjectPool<Value>());
		}

		public Value Get(Key key) {
			// A key gets its pool lazily, on its first Get or Release.
			if (!pools.ContainsKey(key)) AddPool(key);
			var item = pools[key].Get();
			if (item == null) {
				item = InstantiateOne(key);
				pools[key].Add(item);
			}
			ActionOnGet(key, item);
			return item;
		}
		
		public void Release(Key key, Value item) {
			if (!pools.ContainsKey(key)) AddPool(key);
			pools[key].Release(item);
			// The hook still runs when the item was already spare, because ObjectPool.Release
			// returns silently in that case.
			ActionOnRelease(item);
		}

		public void Recall() {
			foreach (var p in pools) {
				// GetActive returns a copy, so releasing items inside this loop does not change
				// the list being iterated.
				foreach (var item in p.Value.GetActive()) {
					Release(p.Key, item);
				}
			}
		}

		/// <summary>
		/// Forgets all elements but neither deactivates nor destroys them, and keeps the per-key
		/// pools.
		/// </summary>
		public void Clear() {
			foreach (var pool in pools) {
				pool.Value.Clear();
			}
		}

		public abstract void ActionOnGet(Key key, Value item);
		public abstract void ActionOnRelease(Value item);
		public abstract Value InstantiateOne(Key key);
	}
}
