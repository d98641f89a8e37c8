/*
 * Editor helper for a block grid. An inspector button checks that no two Block objects in the
 * scene fall into the same grid slot, and logs an error for each clash. The gizmo pass draws the
 * grid lines in the scene view. The check uses only the block size, while the column count, row
 * count and centering only affect the drawing.
 */
#region

using AdvancedInspector;
using com.tinylabproductions.TLPLib.Components.Interfaces;
using JetBrains.Annotations;
using UnityEngine;
using static com.tinylabproductions.TLPLib.Logger.Log;

#endregion

namespace Code.Blocks {
    public class BlockGridHelper : MonoBehaviour, IMB_OnDrawGizmos {
        [SerializeField]
        private float blockWidth, blockHeight;

        [SerializeField]
        private int columnCount, rowCount;

        [SerializeField]
        private bool centerGrid = true;

        [Inspect, UsedImplicitly]
        public void validateGrid() {
            var grid = new BlockGridData(new Vector2(blockWidth, blockHeight));
            var blocks = FindObjectsOfType<Block>();
            foreach (var block in blocks) {
                var pos = block.transform.position;
                var slot = grid.worldToGridPos(pos);
                // A false result is treated as the slot already being taken, and the block is
                // passed as the log context.
                if (!grid.addBlockToGrid(slot, block)) {
                    d.error($"A block is already slotted in [slot:{slot} position:{pos}]", block);
                }
            }
        }

        public void OnDrawGizmos() {
            var gridWidth = columnCount*blockWidth;
            var gridHeight = rowCount*blockHeight;
            var offset = new Vector2(blockWidth/2,blockHeight/2);
            // The division by 2 is integer division done before the cast, so an odd count rounds
            // down: 5 columns of width 1 give an x offset of 2.
            var centerOffset = new Vector2(Mathf.RoundToInt((float)(columnCount/2))*blockWidth, Mathf.RoundToInt((float)(rowCount/2)) * blockHeight);
            var vectorOffset = centerGrid ? centerOffset + offset : offset;
            // Draw vertical lines
            for (var column = 0; column <= columnCount; column++) {
                var x = (column*blockWidth);
                Gizmos.DrawLine(new Vector2(x, 0) - vectorOffset, new Vector2(x, gridHeight) - vectorOffset);
            }

            // Draw horizontal lines
            for (var row = 0; row <= rowCount; row++) {
                var y = (row*blockHeight);
                Gizmos.DrawLine(new Vector2(0, y) - vectorOffset, new Vector2(gridWidth, y) - vectorOffset);
            }
        }
    }
}
