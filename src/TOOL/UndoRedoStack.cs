/*
 * Keeps an edit history as a list of records plus a cursor, stackPointer, which holds the index of
 * the newest applied record, or -1 when there is none. Adding a record discards everything after
 * the cursor before appending, so a new edit made after undoing drops the redo history; Undo and
 * Redo move the cursor and look only at the event id of the record they cross.
 */
using System;
using System.Collections;

namespace TOOL
{
    /// <summary>
    /// Holds one history entry; only the event id can be read from outside.
    /// </summary>
    public class UndoStackItem
    {
        private UndoStackEvent undoEventId;
        private Type undoKeyType;
        private string undoKeyId;
        private object undoObject;
        private object redoObject;

        public UndoStackItem ( UndoStackEvent id, Type keyType, string keyId, object data, object old )
        {
            undoEventId = id;
            undoKeyType = keyType;
            undoKeyId = keyId;
            undoObject = data;
            redoObject = old;
        }

        public UndoStackEvent UndoEventId
        {
            get
            {
                return undoEventId;
            }
        }
    }
    
    public class UndoRedoStack
    {
	    private ArrayList undoStack;
        private int stackPointer;

        public UndoRedoStack()
        {
            undoStack = new ArrayList();
            stackPointer = -1;
        }

        public void AddUndoEvent(UndoStackEvent id, Type keyType, string keyId, object data, object old)
        {
            UndoStackItem newItem = new UndoStackItem ( id, keyType, keyId, data, old );

            // if there are undo events in the future, delete them, TOTAL OBLIVION
            if (stackPointer != undoStack.Count-1)
            {
                // With five records and the cursor at 2, this removes two records starting at
                // index 3, so the new record lands at index 3.
                undoStack.RemoveRange(stackPointer+1, undoStack.Count-stackPointer-1);
            }

            // add the newItem to the end of our undo stack.
            undoStack.Add(newItem);
            stackPointer++;
        }

        public void Undo ()
        {
            // Callers must check canUndo first: with the cursor at -1, this index throws.
            UndoStackItem cur = (UndoStackItem)undoStack[stackPointer];
            stackPointer--;

            // we don't really want that stackPointer to go beneath -1 as that would be very confusing.
            if ( stackPointer < -1 )
                stackPointer = -1;

            UndoStackEvent id = cur.UndoEventId;
            if ( id == UndoStackEvent.InvalidEvent )
                mainView.ErrorMessage("Tried to Undo an Invalid Event!", "Error");
        }

        public void Redo ()
        {
            if (stackPointer < undoStack.Count-1)
            {
                stackPointer++;
                UndoStackItem cur = (UndoStackItem)undoStack[stackPointer];
                
                UndoStackEvent id = cur.UndoEventId;
                if ( id == UndoStackEvent.InvalidEvent )
                    mainView.ErrorMessage("Tried to Redo an Invalid Event!", "Error");
            }
        }

        public bool canUndo
        {
            get
            {
                return ( stackPointer != -1 );
            }
        }

        public bool canRedo
        {
            get
            {
                // Redo is possible only while the cursor sits before the last record.
                return ( stackPointer < undoStack.Count-1 );
            }
        }
    }
}
