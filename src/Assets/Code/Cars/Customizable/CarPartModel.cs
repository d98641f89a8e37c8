/*
 * Contract for a customizable car part: its binding, optional color, and permanent unlocking.
 */
using Assets.Code.Models;
using com.tinylabproductions.TLPLib.Functional;
using UnityEngine;

namespace Assets.Code.Cars.Customizable {
  public interface CarPartModel {
    CarPartBinding binding { get; }
    Option<ColorData> colorOpt { get; }

    void unlockPermanentlyFor(CarsSkinModel car);
    void unlockPermanentlyForAllCars();
  }
}
