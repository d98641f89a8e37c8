/*
 * Sets each listed sprite's sorting order from the block's grid cell, using 1000 per row, 2 per
 * column and 1 extra for placement.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Code.Blocks {
  public class BlockOrderInLayer : MonoBehaviour {
    [NotNull] [SerializeField] private SpriteRenderer[] sprites;
    [SerializeField] private bool placement;
    [SerializeField] private int width, height;

    public void setOrderInLayer() {
      foreach (var sprite in sprites) {
        // At position (30, 20) with width and height 10, the cell is row 2, column 3, giving order
        // 2006, or 2007 for placement.
        sprite.sortingOrder = getRow() * 1000 + getCollumn() * 2 + (placement ? 1 : 0);
      }
    }

    private int getCollumn() => (int)Mathf.Round(transform.position.x / width);
    private int getRow() => (int)Mathf.Round(transform.position.y / height);
  }
}
