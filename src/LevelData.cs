/*
 * Pairs one level's serialized data with its integer price, both read-only in code.
 */
using System;
using UnityEngine;

[Serializable]
public class LevelData<Data> {
  [SerializeField] Data _data;
  [SerializeField] int _price;

  public Data data {
    get {
      return _data;
    }
  }

  public int price {
    get {
      return _price;
    }
  }
}
