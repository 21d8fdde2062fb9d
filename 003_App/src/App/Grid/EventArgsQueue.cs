using System;
using System.Collections.Generic;
using System.Linq;
using Zaltarix.SAE_J1939.SAE_Declaration;

namespace App.Grid
{
    /// <summary>
    /// Ringpuffer
    /// folgende Funktionen...
    /// 1) anlegen eines Genericen Puffers mit einer neuen Instanz als Speichervariable
    /// 2) put (hinzufügen eines Ereignisses)
    /// 3) get (ereigniss entnehmen
    /// </summary>
    internal class EventArgsQueue<T> where T : Zaltarix_EventArgs
    {
        /// <summary>
        /// Slots are reused. Each slot holds a copy made by CopyTo, never the object passed to
        /// Enqueue.
        /// </summary>
        T[] _myeventargs;

        int _inptr;
        int _size;
        int _next;
        int _buflength;
        
        object _lockObject = new object();
        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="sizeIn"></param>
        public EventArgsQueue(int sizeIn)
        {
            _myeventargs = new T[sizeIn];
            _buflength = sizeIn;
            
            // Starts on the last slot so the first Enqueue wraps to slot 0, e.g. size 4: (3 + 1) %
            // 4 = 0.
            _inptr = sizeIn - 1;
            _next = 0;
            _size = 0;
        }

        public bool IsEmpty
        {
            get
            {
                return _size == 0;
            }
        }

        public bool IsFull
        {
            get
            {
                return _size == _buflength;
            }
        }

        /// <summary>
        /// Gets Informations from the Buffer
        /// </summary>
        /// <returns></returns>
        public T Dequeue()
        {
            T t;
            lock (_lockObject)
            {
                // On empty, returns default(T), which is null for these reference types.
                if (IsEmpty)
                {
                    t = default(T);
                    return t;
                }

                // Returns the slot object itself. A later Enqueue that wraps onto this slot
                // overwrites its contents.
                T o = _myeventargs[_next];
                _next = Increment(_next);
                _size--;

                return o;
            }

        }

        private int Increment(int i)
        {
            // A queue built with size 0 throws DivideByZeroException here.
            return (i + 1) % _buflength;
        }

        /// <summary>
        /// Schreibt ein Eventargs in den Puffer
        /// </summary>
        /// <param name="eventargs"></param>
        public void Enqueue(T eventargs)
        {
            lock (_lockObject)
            {

                _inptr = Increment(_inptr);

                if (_myeventargs[_inptr] == null)
                {
                    _myeventargs[_inptr] = (T)eventargs.GetInstance();
                }

                eventargs.CopyTo(_myeventargs[_inptr]);

                // When full, the newest entry has just overwritten the oldest. Advancing _next
                // drops that oldest entry, and the count stays at capacity.
                if (IsFull)
                {
                    _next = Increment(_next);
                    return;
                }

                _size++;

            }
        }


    }
}
