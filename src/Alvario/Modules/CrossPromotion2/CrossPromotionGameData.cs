/*
 * Immutable bundle of user, game, reward and locale values that builds the JSON passed to the
 * cross-promotion page.
 */
using UnityEngine;

namespace Alvario.Modules.Crosspromotion2
{
  public class CrossPromotionGameData
  {
    public readonly int GameId;
    public readonly int UserId;
    public readonly int CustomReward;
    public readonly string Lang;
    public readonly string OS;
    public readonly string Store;

    public CrossPromotionGameData(int userId, int gameId, int customReward, string lang, string os, string store)
    {
      UserId = userId;
      GameId = gameId;
      CustomReward = customReward;
      Lang = lang;
      OS = os;
      Store = store;
    }

    public string ToJsonString()
    {
      // Built by string concatenation: the ids are JSON numbers, but customReward is a quoted
      // string, e.g. {"pure_game":3,"customReward":"0",...,"userId":12}.
      return "{\"pure_game\":" + GameId + ",\"customReward\":\"" + CustomReward + "\",\"lang\":\"" + Lang + "\"," +
          "\"os\":\"" + OS + "\",\"store\":\"" + Store + "\",\"userId\":" + UserId + "}";
    }
  }
}
