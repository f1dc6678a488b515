/*
 * Holds one display state for each of the CS_MAX_ID slots, all created up front. It fills their
 * State text either from a bit mask, one bit per slot, or with the same mark for every slot.
 */
using System;
using System.Collections.Generic;

namespace WX_CX200.Models
{
    public class SlotStateDataModel
    {
        public List<SlotStateItemDataModel> Items { get; set; }

        public SlotStateDataModel()
        {
            Items = new List<SlotStateItemDataModel>();
            for (int i = 0; i < Define.CS_MAX_ID; ++i)
            {
                Items.Add(new SlotStateItemDataModel());
            }
        }

        public void SetSlotState(UInt16 data)
        {
            for(int i=0; i<Define.CS_MAX_ID; ++i)
            {
                // Bit i maps to slot i, so a mask of 0x0005 marks slots 0 and 2 and clears every
                // other slot. Bits at or above CS_MAX_ID are not read.
                UInt16 state = (UInt16)((data >> i) & 1);
                Items[i].State = state == 0 ? "" : "●";
            }
        }

        public void SetSlotPhsState()
        {
            for (int i = 0; i < Define.CS_MAX_ID; ++i)
            {
                Items[i].State = "×";
            }
        }
    }
}
