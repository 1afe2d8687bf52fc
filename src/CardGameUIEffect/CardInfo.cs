/*
 * Per-card data holder whose Update method leaves both objects unchanged.
 */
using UnityEngine;

namespace CardGameUIEffect
{
    public class CardInfo
    {
        public void Update(CardInfo info)
        {
        }
    }
}
