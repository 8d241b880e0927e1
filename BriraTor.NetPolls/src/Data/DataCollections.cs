/*
 * Keeps four position-indexed lists, of PollData, AnswerData, QuestionData and IPData, each on
 * CollectionBase's inner list. Add appends, while Remove and the read-only indexer first check the
 * position against Count and throw a general exception outside 0 to Count-1. Each list returns its
 * own nested enumerator, which walks positions upward by calling back into the list's checked
 * indexer. The lists keep the same rules and differ only in item type and message casing.
 */
using System;
using System.Web;
using System.Collections;


namespace BriraTor.NetPolls.Data {
    // This class defines a strongly typed collection for PollData
    public class PollDataCollection : System.Collections.CollectionBase, IEnumerable {
        // Add a new item to the collection
        public void Add(PollData newPoll) {
            // Appends at the end, so the new item's position is the old Count; nulls and
            // duplicates are not checked here.
            this.List.Add(newPoll);
        }

        // Remove an item from the collection
        public void Remove(int  index) {
            // On an empty list Count-1 is -1, so every index is rejected; with Count 3, index 3
            // fails because 3 > 2.
            if ((index > this.Count-1) || (index < 0)) {
                throw (new System.Exception ("index out of bounds"));
            }
            else {
                this.List.RemoveAt(index);
            }
        }

        // Expose the collection through an custom indexer
        public PollData this[int index] {
            get {
                // The appropriate item is retrieved from the collection
                // by directly accessing the inner list.
                if ((index > this.Count-1) || (index < 0)) {
                    throw (new System.Exception ("index out of bounds"));
                }
                else {
                    return (PollData)this.List[index];
                }
            }
        }

        /// <summary>
        /// Holds a reference to the live list, so Count and items are read when each call runs.
        /// </summary>
        public class PollEnumerator : IEnumerator {
            private int _index;
            private PollDataCollection _collection;

            public PollEnumerator(PollDataCollection currentPoll) {
                _collection = currentPoll;
                // -1 means before the first item; MoveNext must run once before Current is valid.
                _index = -1;
            }

            public void Reset() {
                _index = -1;
            }

            public Boolean MoveNext() {
                // Increments before comparing, so with Count 2 the calls return true, true, false
                // and leave _index at 2; later calls keep incrementing and return false.
                _index++;
                if (_index < _collection.Count) {
                    return true;
                }
                else {
                    return false;
                }
            }

            public PollData Current {
                get {
                    // Uses the bounds-checked indexer, so reading Current at -1 or at Count
                    // throws.
                    return _collection[_index];
                }
            }

            object IEnumerator.Current {
                get {
                    // Gives the same item as object for callers enumerating through the
                    // non-generic interface.
                    return Current;
                }
            }
        }   
        
        /// <summary>
        /// The typed return lets foreach give PollData items without casts.
        /// </summary>
        public PollEnumerator GetEnumerator() {
            return new PollEnumerator (this);
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }
    }

    // This class defines a strongly typed collection for AnswerData
    public class AnswerDataCollection : System.Collections.CollectionBase, IEnumerable {
        // Add a new item to the collection
        public void Add(AnswerData newAnswer) {
            this.List.Add(newAnswer);
        }

        // Remove an item from the collection
        public void Remove(int  index) {
            // Valid positions run from 0 to Count-1, as in the poll list.
            if ((index > this.Count-1) || (index < 0)) {
                throw (new System.Exception ("Index out of bounds"));
            }
            else {
                this.List.RemoveAt(index);
            }
        }

        // Expose the collection through an custom indexer
        public AnswerData this[int index] {
            get {
                // The appropriate item is retrieved from the collection
                // by directly accessing the inner list.
                if ((index > this.Count-1) || (index < 0)) {
                    throw (new System.Exception ("Index out of bounds"));
                }
                else {
                    return (AnswerData)this.List[index];
                }
            }
        }

        /// <summary>
        /// Walks AnswerData positions through this list's indexer, like PollEnumerator.
        /// </summary>
        public class AnswerEnumerator : IEnumerator {
            private int _index;
            private AnswerDataCollection _collection;

            public AnswerEnumerator(AnswerDataCollection currentAnswerCollection) {
                _collection = currentAnswerCollection;
                _index = -1;
            }

            public void Reset() {
                _index = -1;
            }

            public Boolean MoveNext() {
                _index++;
                if (_index < _collection.Count) {
                    return true;
                }
                else {
                    return false;
                }
            }

            public AnswerData Current {
                get {
                    // Throws through the indexer when _index is -1 or has reached Count.
                    return _collection[_index];
                }
            }

            object IEnumerator.Current {
                get {
                    return Current;
                }
            }
        }   
        
        public AnswerEnumerator GetEnumerator() {
            return new AnswerEnumerator (this);
        }

        /// <summary>
        /// Satisfies IEnumerable by delegating to the typed GetEnumerator.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }
    }

    // This class defines a strongly typed collection for QuestionData
    public class QuestionDataCollection : System.Collections.CollectionBase, IEnumerable {
        // Add a new item to the collection
        public void Add(QuestionData newQuestion) {
            this.List.Add(newQuestion);
        }

        // Remove an item from the collection
        public void Remove(int  index) {
            if ((index > this.Count-1) || (index < 0)) {
                throw (new System.Exception ("Index out of bounds"));
            }
            else {
                this.List.RemoveAt(index);
            }
        }

        // Expose the collection through an custom indexer
        public QuestionData this[int index] {
            get {
                // The appropriate item is retrieved from the collection
                // by directly accessing the inner list.
                if ((index > this.Count-1) || (index < 0)) {
                    throw (new System.Exception ("Index out of bounds"));
                }
                else {
                    return (QuestionData)this.List[index];
                }
            }
        }

        public class QuestionEnumerator : IEnumerator {
            private int _index;
            private QuestionDataCollection _collection;

            public QuestionEnumerator(QuestionDataCollection currentQuestionCollection) {
                _collection = currentQuestionCollection;
                _index = -1;
            }

            public void Reset() {
                _index = -1;
            }

            public Boolean MoveNext() {
                _index++;
                if (_index < _collection.Count) {
                    return true;
                }
                else {
                    return false;
                }
            }

            public QuestionData Current {
                get {
                    return _collection[_index];
                }
            }

            object IEnumerator.Current {
                get {
                    return Current;
                }
            }
        }   
        
        public QuestionEnumerator GetEnumerator() {
            return new QuestionEnumerator (this);
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }
    }

    // This class defines a strongly typed collection for IPData
    public class IPDataCollection : System.Collections.CollectionBase, IEnumerable {
        // Add a new item to the collection
        public void Add(IPData newIP) {
            this.List.Add(newIP);
        }

        // Remove an item from the collection
        public void Remove(int  index) {
            if ((index > this.Count-1) || (index < 0)) {
                throw (new System.Exception ("Index out of bounds"));
            }
            else {
                this.List.RemoveAt(index);
            }
        }

        // Expose the collection through an custom indexer
        public IPData this[int index] {
            get {
                // The appropriate item is retrieved from the collection
                // by directly accessing the inner list.
                if ((index > this.Count-1) || (index < 0)) {
                    throw (new System.Exception ("Index out of bounds"));
                }
                else {
                    return (IPData)this.List[index];
                }
            }
        }

        public class IPEnumerator : IEnumerator {
            private int _index;
            private IPDataCollection _collection;

            public IPEnumerator(IPDataCollection currentIPCollection) {
                _collection = currentIPCollection;
                _index = -1;
            }

            public void Reset() {
                _index = -1;
            }

            public Boolean MoveNext() {
                _index++;
                if (_index < _collection.Count) {
                    return true;
                }
                else {
                    return false;
                }
            }

            public IPData Current {
                get {
                    return _collection[_index];
                }
            }

            object IEnumerator.Current {
                get {
                    return Current;
                }
            }
        }   
        
        public IPEnumerator GetEnumerator() {
            return new IPEnumerator (this);
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }
    }
}
