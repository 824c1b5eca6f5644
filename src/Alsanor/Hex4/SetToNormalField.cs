/*
 * Resets the item-layer slot under an injected board field: the field's BoardPosition index
 * locates the item, which the item factory then reinitializes as empty.
 */
using Alsanor.Hex4.Events;

namespace Alsanor.Hex4{
    public class SetToNormalField : strange.extensions.command.impl.Command{
        
        [Inject]
        public Entitas.Entity field{get;set;}
        
        [Inject]
        public IBoard board{get;set;}
        
        [Inject]
        public IItemFactory itemFactory{get;set;}

        [Inject]
        public IEntityCache entityCache{get;set;}
        
        public override void Execute()
        {
            int i = field.GetComponent<BoardPosition> (CId.BoardPosition).index;

            Entitas.Entity item = board.GetItemAt (LayerId.Items, i);

            // The field entity itself is left unchanged; only the item at its index is reset.
            itemFactory.InitEmptyItem (item, i, LayerId.Items);
            
        }
    }
}
