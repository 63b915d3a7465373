using System.Collections.Generic;
using UnityEngine;

namespace ALVIMEX.BounceIsland
{
	/// <summary>
	/// Chains pooled level blocks from its own position and keeps the level running ahead of the
	/// player.
	/// </summary>
	public class LevelService : MonoBehaviour
	{
		[Inject]
		public GameCamera gameCamera { get; set; }

		[Inject]
		public PlayerModel playerModel { get; set; }

		[Inject]
		public PlayerReachedEndOfBlocksSignal endOfBlocksSignal { get; set; }

		/// <summary>
		/// The first prefab starts the level; the others follow at random.
		/// </summary>
		public GameObject[] blockPrefabs;
		public int BlocksCount = 3;
		public RecordView recordView;

		/// <summary>
		/// The x past which the player dispatches PlayerReachedEndOfBlocksSignal: the middle of the
		/// second block, when the first one is behind the camera.
		/// </summary>
		public float LevelThreshold;

		private List<LevelBlock> blocks = new List<LevelBlock> ();
		private AssetPool[] pools;

		public LevelBlock FirstBlock
		{
			get { return blocks [0]; }
		}

		void Start()
		{
			endOfBlocksSignal.AddListener (OnPlayerReachedEndOfBlocks);
		}

		public void BuildLevel()
		{
			if (pools == null) {
				pools = new AssetPool[blockPrefabs.Length];
				for (int i = 0; i < blockPrefabs.Length; i++) {
					pools [i] = new AssetPool (blockPrefabs [i]);
				}
			}

			foreach (LevelBlock block in blocks) {
				block.Recycle ();
			}
			blocks.Clear ();

			AddBlock (pools [0], transform.position);
			while (blocks.Count < BlocksCount) {
				AddBlock (pools [Random.Range (0, pools.Length)], blocks [blocks.Count - 1].AttachPoint ());
			}
			LevelThreshold = blocks [1].GetMiddlePoint ().x;

			// The record marker stands at the record's distance from the player's start.
			recordView.gameObject.SetActive (playerModel.Record > 0);
			recordView.transform.position = new Vector3 (FirstBlock.BottomLanePosition.x + playerModel.Record, 0, 0);
		}

		private void AddBlock(AssetPool pool, Vector3 position)
		{
			LevelBlock block = pool.GetItem ().GetGO ().GetComponent<LevelBlock> ();
			block.transform.position = position;
			block.SetupLevelBlock (gameCamera.cam);
			blocks.Add (block);
		}

		/// <summary>
		/// The block behind the camera goes back to its pool and a new one is attached at the end.
		/// </summary>
		public void OnPlayerReachedEndOfBlocks()
		{
			blocks [0].Recycle ();
			blocks.RemoveAt (0);
			AddBlock (pools [Random.Range (0, pools.Length)], blocks [blocks.Count - 1].AttachPoint ());
			LevelThreshold = blocks [1].GetMiddlePoint ().x;
		}

		/// <summary>
		/// Hides the lane objects of the block that holds x, so a continued run starts clear.
		/// </summary>
		public void ClearBlockAt(float x)
		{
			foreach (LevelBlock block in blocks) {
				if (block.transform.position.x <= x && x < block.AttachPoint ().x) {
					block.SetLaneObjectsVisibility (false);
				}
			}
		}
	}
}
