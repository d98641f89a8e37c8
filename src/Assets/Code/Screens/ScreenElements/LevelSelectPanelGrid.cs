/*
 * Builds a paged carousel of level buttons for a world. Each page is a clone of the template grid
 * holding up to levelsPerScreen clones of the template button, bound to consecutive level ids.
 * Button clicks flow into the base click stream. The optional previous/next buttons and block bar
 * both drive the carousel page, and the block bar also mirrors it. Page spacing is recomputed from
 * the panel width whenever its rect changes.
 */
using System.Linq;
using AdvancedInspector;
using UnityEngine;
using Assets.modules.legacy_block_bar;
using Assets.Code.Extensions;
using Assets.Code.Models;
using com.tinylabproductions.TLPLib.Components.ui;
using com.tinylabproductions.TLPLib.Extensions;

namespace Assets.Code.Screens.ScreenElements {
  public class LevelSelectPanelGrid : LevelSelectPanelBase, IWorldBoundedScreenElement {
    [SerializeField] int levelsPerScreen = 12;
    [SerializeField] GameObject grid;
    [SerializeField] LevelButton button;
    [SerializeField, Group("Optional")] GameObject prevPage;
    [SerializeField, Group("Optional")] GameObject nextPage;
    [SerializeField, Group("Optional")] BlockBar pagination;

    [SerializeField] Carousel carousel;
    [SerializeField] int carouselOffset, carouselMinDistance;

    int totalPages { get { return carousel.elementsCount; } }

    /// <summary>
    /// This hides the non-virtual base init rather than overriding it. Called through a
    /// LevelSelectPanelBase reference, only the base version runs and no buttons are built.
    /// </summary>
    public void init(WorldModel world) {
      base.init(world);
      
      var leftTofill = 0;
      GameObject currentGrid = null;

      carousel.editElements(gos => {
        foreach (var levelId in N
          .range(world.totalLevels)
          .Select(i => new LevelId(i))) {
          // A new page starts at the first level and after every levelsPerScreen buttons. For
          // example, 30 levels at 12 per screen gives pages of 12, 12 and 6.
          if (!currentGrid || leftTofill <= 0) {
            currentGrid = Instantiate(grid).fluent(_ => _.SetActive(true));

            gos.Add(new CarouselGameObject(currentGrid));

            leftTofill = levelsPerScreen;
          }

          var go = Instantiate(button).fluent(_ => _.SetActive(true));
          go.transform.SetParent(currentGrid.transform, false);
          var levelButton = go.GetComponent<LevelButton>().assertNotNull();
          levelButton.setWorld(world, levelId);
          buttons.Add(levelButton);

          levelButton.uiClick.subscribe(gameObject, _levelButtonClick.push);

          leftTofill--;
        }
      }, destroy: false);
      
      // The templates are hidden after cloning. The clones were activated explicitly, so they stay
      // visible.
      button.gameObject.SetActive(false);
      grid.gameObject.SetActive(false);
      refresh();

      if (prevPage) {
        prevPage.uiClick().subscribe(gameObject, _ => carousel.prevPage());
      }

      if (nextPage) {
        nextPage.uiClick().subscribe(gameObject, _ => carousel.nextPage());
      }

      if (pagination) {
        // The block bar counts pages from 1 and the carousel from 0, hence the -1 here and the +1
        // below.
        pagination.click.subscribe(gameObject, number => carousel.setPageAnimated(number - 1));
        pagination.maxActions = (uint) totalPages;
        carousel.page.subscribe(gameObject, index => pagination.activeActions = index + 1);
      }
    }

    protected override void OnRectTransformDimensionsChange() {
      var rt = (RectTransform) transform;
      // The gap is half the panel width plus carouselOffset, but never below carouselMinDistance.
      // For example, width 800, offset 20 and minimum 300 gives 420.
      carousel.SpaceBetweenSelectedAndAdjacentPages = 
        carousel.SpaceBetweenOtherPages = Mathf.Max(carouselMinDistance, rt.rect.width / 2 + carouselOffset);
    }
  }
}
