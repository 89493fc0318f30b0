/*
 * Holds named leaderboards and the best score recorded for each, along with a sync state. The
 * collection rejects duplicate ids and ignores updates that do not beat the stored score. Updates
 * and persistence run under SyncRoot, and the modified flag stays set until Serialize or
 * Deserialize clears it. Only declared leaderboards are restored on load.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Alpha {
public class Leaderboard {

	string _id;
	string _caption;
	long _score;

	SynchronizationState _syncstate;
	
	// Public interface
	public Leaderboard(string id) {
		_id = id;
	}

	public string Id {
		get { return _id; }
	}
	
	public string Caption {
		get { return _caption; }
		set { _caption = value; }
	}
	
	public long Score {
		get { return _score; }
	}

	public SynchronizationState SynchronizationState {
		get { return _syncstate; }
		internal set { _syncstate = value; }
	}

	/// <summary>
	/// Any change resets the sync state to NotSynchronized; writing an equal score leaves it as it
	/// is.
	/// </summary>
	protected internal void SetScore(long score) {
		if (_score == score) return;
		
		_score = score;
		_syncstate = SynchronizationState.NotSynchronized;
	}

	public void Serialize(DataTreeNode node) {
		node.SetInt64("score", _score);
		node.SetByte("syncstate", (byte)_syncstate);
	}

	public void Deserialize(DataTreeNode node) {
		if (node == null) return;
		
		_score = node.GetInt64("score", 0);
		_syncstate = (SynchronizationState)node.GetByte("syncstate", 0);
	}
}

//-------------------------------------------------------------------------------------//

public class LeaderboardsCollection {
	
	/// <summary>
	/// Keyed by Id with an exact match only; unlike achievements, there is no name-to-id mapping on
	/// lookup.
	/// </summary>
	protected Dictionary<string, Leaderboard> _leaderboards = new Dictionary<string,Leaderboard>();

	protected bool _isModified = false;
	protected bool _inProgress = false;
	protected List<Leaderboard> _leaderboardsPending;

	/// <summary>
	/// Shared lock for score updates and persistence.
	/// </summary>
	public readonly object SyncRoot = new object();
	
	// Non public interface
	protected internal LeaderboardsCollection() {
	}
	
	public bool IsInProgress {
		get { return _inProgress; }
	}
	
	public bool IsModified {
		get { return _isModified; }
	}

	public Leaderboard FindLeaderboard(string id) {
		Leaderboard ldb = null;
		_leaderboards.TryGetValue (id, out ldb);
		return ldb;
	}
	
	public void DeclareLeaderboard(Leaderboard lb) {
		if (_inProgress)
			throw new System.Exception("Can't declare leaderboard when synchronization in progress");
		
		Leaderboard ldb = FindLeaderboard(lb.Id);
		if (ldb != null)
			throw new System.Exception( string.Format("Leaderboard '{0}' already exists", lb.Id) );

		_leaderboards.Add(lb.Id, lb);
	}
	
	public void UpdateLeaderboard(string id, long score) {
		Leaderboard ldb = FindLeaderboard(id);
		if (ldb == null) {
			// Unknown ids are logged and dropped instead of throwing.
			Debug.Log( string.Format("Leaderboard '{0}' is not declared", id) );
			return;
		}

		UpdateLeaderboard(ldb, score);
	}
	
	public void UpdateLeaderboard(Leaderboard lb, long score) {
		if (lb == null) return;
		
		lock (SyncRoot) {
			// Scores only rise: with 500 stored, 400 or 500 is ignored and 600 is applied and
			// marks the collection modified.
			if (score > lb.Score) {
				lb.SetScore(score);
				_isModified = true;
			}
		}
	}
	
	internal virtual void Synchronize() {
	}
	
	public void Serialize(DataTreeNode node) {
		
		lock (SyncRoot) {
			foreach (KeyValuePair<string, Leaderboard> kv in _leaderboards) {
				// Writes each leaderboard into a child node named by its id, creating the node as
				// needed.
				kv.Value.Serialize( node.GetNode(kv.Key, true) );
			}
			
			_isModified = false;
		}
	}
	
	public void Deserialize(DataTreeNode node) {
		
		lock (SyncRoot) {
			if (node != null) {
				foreach (KeyValuePair<string, Leaderboard> kv in _leaderboards) {
					// Saved entries for undeclared ids are ignored; declared ids missing from the
					// data keep their current score.
					kv.Value.Deserialize( node.GetNode(kv.Key, false) );
				}
			}
			
			_isModified = false;
		}
	}
}

} // namespace Alpha
