/*
 * Checks the scene's blocks for slot collisions and draws the grid as gizmo lines. validateGrid
 * builds a temporary grid manager from the configured block size and tries to add every Block in
 * the scene, logging each one whose slot is taken. It then disposes the manager. OnDrawGizmos
 * draws columnCount+1 vertical and rowCount+1 horizontal lines, optionally shifted so the grid is
 * centred on the origin.
 */
using AdvancedInspector;
using com.tinylabproductions.TLPLib.Components.Interfaces;
using com.tinylabproductions.TLPLib.Logger;
using UnityEngine;

namespace Assets.Code.Blocks
{
    public class BlockGridHelper : MonoBehaviour, IMB_OnDrawGizmos
    {
        [SerializeField]
        private bool centerGrid = true;
        [SerializeField]
        internal float blockWidth;
        [SerializeField]
        internal float blockHeight;
        [SerializeField]
        private int columnCount;
        [SerializeField]
        private int rowCount;


        [Inspect]
        public void validateGrid() {
            // createInstance disposes any live manager and publishes this one; the Dispose below
            // clears the shared instance, so afterwards no manager is published.
            var testGridManager = BlockGridManager.createInstance(blockWidth, blockHeight);
            var blockList = FindObjectsOfType<Block>();
            foreach (var block in blockList) {
                var pos = block.transform.position;
                var point = testGridManager.worldToGridPos(pos);
                // A successful add also moves the block's transform onto its slot position.
                var success = testGridManager.addBlockToGrid(point, block);
                if (!success) {
                    Log.d.error($"A block is already slotted in [slot:{point} position:{pos}]", block);
                }
            }
            testGridManager.Dispose();
        }

        public void OnDrawGizmos() {
            var gridWidth = columnCount*blockWidth;
            var gridHeight = rowCount*blockHeight;
            // Grid points sit at cell centres (point times size), so the lines are shifted half a
            // block to fall on cell edges.
            var pivotOffset = new Vector2(blockWidth/2, blockHeight/2);
            // columnCount/2 is integer division; with 5 columns of width 2 the offset is 4, plus
            // pivot 1, so the lines span x from -5 to 5 around cell centres -4..4.
            var gridCenter = new Vector2(
                Mathf.RoundToInt(columnCount/2)*blockWidth,
                Mathf.RoundToInt(rowCount/2)*blockHeight
            );

            var centeredPosOffset = centerGrid ? gridCenter + pivotOffset : pivotOffset;

            for (int i = 0; i <= columnCount; i++) {
                float x = (float)i * blockWidth;
                Gizmos.DrawLine(new Vector2(x, 0) - centeredPosOffset, new Vector2(x, gridHeight) - centeredPosOffset);
            }

            for (int i = 0; i <= rowCount; i++) {
                float y = (float)i*blockHeight;
                Gizmos.DrawLine(new Vector2(0, y) - centeredPosOffset, new Vector2(gridWidth, y) - centeredPosOffset);
            }
        }
    }
}
