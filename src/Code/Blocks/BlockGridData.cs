using System.Collections.Generic;
using System.Linq;
using com.tinylabproductions.TLPLib.Data;
using com.tinylabproductions.TLPLib.Extensions;
using com.tinylabproductions.TLPLib.Functional;
using com.tinylabproductions.TLPLib.Reactive;
using UnityEngine;

namespace Code.Blocks {
  public class BlockGridData {
    public readonly Vector2 blockDimensions;

    private readonly Dictionary<Point2D, Block> blocks = new Dictionary<Point2D, Block>();

    public BlockGridData(Vector2 blockDimensions) {
      this.blockDimensions = blockDimensions;
    }

    readonly Subject<Point2D> _blockChanges = new Subject<Point2D>();
    public IObservable<Point2D> blockChanges => _blockChanges;

    public Option<Block> getBlock(Point2D point) => blocks.get(point);

    /// <summary>
    /// Pushes no change notification.
    /// </summary>
    public void removeBlock(Point2D point) => blocks.Remove(point);

    // Has to be ordered because `_blockChanges` have to be constant accross different devices.
    public KeyValuePair<Point2D, Block>[] rngBlocks(ref Rng rng) {
      var localRng = rng;
      // The order is taken at once, so localRng has drawn its keys before it is copied back to
      // rng. Each block draws one key, and the order depends on the dictionary's enumeration order.
      var result = blocks.OrderBy(x => localRng.nextInt(ref localRng)).ToArray();
      rng = localRng;
      return result;
    }

    public bool isPositionTaken(Point2D point) => blocks.ContainsKey(point);

    public Vector2 gridToWorldPos(Point2D gridPoint) =>
      gridToWorldPos(gridPoint, blockDimensions.x, blockDimensions.y);

    static Vector2 gridToWorldPos(Point2D point, float blockWidth, float blockHeight) =>
      new Vector2(point.x * blockWidth, point.y * blockHeight);

    /// <summary>
    /// Returns false and leaves the grid unchanged if the cell is occupied; a new block is stored,
    /// positioned, layered and announced only for a free cell.
    /// </summary>
    public bool addBlockToGrid(Point2D point, Block block) {
      if (!isPositionTaken(point))
      {
        blocks[point] = block;
        // Orientate by position
        block.transform.position = gridToWorldPos(point);
        // Orientate by layer
        block.setOrderInLayer(point);
        // Push change notification
        _blockChanges.push(point);
        return true;
      } 
      return false;
    }

    /// <summary>
    /// Rounds to the nearest cell, so with a width of 2, x = 2.9 gives 1.45 and maps to column 1.
    /// </summary>
    public Point2D worldToGridPos(Vector2 vector) =>
      new Point2D(Mathf.RoundToInt(vector.x/blockDimensions.x), Mathf.RoundToInt(vector.y/blockDimensions.y));
  }
}
