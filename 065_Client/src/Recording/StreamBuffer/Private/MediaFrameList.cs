namespace Client.Recording.StreamBuffer.Private
{
    using System.Collections.Generic;

    using Telvonex.MediaStreaming;

    /// <summary>
    /// A list of media frames that keeps track of the current memory usage.
    /// </summary>
    /// <remarks>
    /// This implementation is only meant to track the memory usage for a short duration of media stream,
    /// please check the implementation before using for longer durations.
    /// </remarks>
    internal class MediaFrameList : LinkedList<MediaFrame>
    {
        /// <summary>
        /// A value indicating the container size of a <see cref="MediaFrame"/>, in bytes.
        /// </summary>
        /// <remarks>
        /// This is an estimate of the container size only, i.e. native overhead in a <see cref="MediaFrame"/>, excluding the data.
        /// </remarks>
        private static readonly int ContainerSize = 1024;

        /// <summary>
        /// Gets the current memory usage of the media frames in this list.
        /// </summary>
        public int MemoryUsage { get; private set; }

        /// <summary>
        /// Adds a new frame after the specified existing frame.
        /// </summary>
        /// <param name="node">
        /// The node where the frame is added after.
        /// </param>
        /// <param name="newNode">
        /// The node containing the frame to add to the list.
        /// </param>
        public new void AddAfter(LinkedListNode<MediaFrame> node, LinkedListNode<MediaFrame> newNode)
        {
            // The cost is counted before the base call, so if the base rejects the node (for
            // example one already in another list) MemoryUsage stays raised by ContainerSize plus
            // the data length.
            this.MemoryUsage += ContainerSize + newNode.Value.GetData().Length;
            base.AddAfter(node, newNode);
        }

        /// <summary>
        /// Adds a new frame after the specified existing value.
        /// </summary>
        /// <param name="node">
        /// The node where the frame is added after.
        /// </param>
        /// <param name="value">
        /// The value of the frame to add to the list.
        /// </param>
        /// <returns>
        /// The new element added to the list.
        /// </returns>
        public new LinkedListNode<MediaFrame> AddAfter(LinkedListNode<MediaFrame> node, MediaFrame value)
        {
            // Each frame is charged a fixed 1024 bytes plus its data length; a frame with 3000
            // bytes of data adds 4024.
            this.MemoryUsage += ContainerSize + value.GetData().Length;
            return base.AddAfter(node, value);
        }

        /// <summary>
        /// Adds a new frame before the specified existing frame.
        /// </summary>
        /// <param name="node">
        /// The node where the frame is added before.
        /// </param>
        /// <param name="newNode">
        /// The node containing the frame to add to the list.
        /// </param>
        public new void AddBefore(LinkedListNode<MediaFrame> node, LinkedListNode<MediaFrame> newNode)
        {
            this.MemoryUsage += ContainerSize + newNode.Value.GetData().Length;
            base.AddBefore(node, newNode);
        }

        /// <summary>
        /// Adds a new frame before the specified existing value.
        /// </summary>
        /// <param name="node">
        /// The node where the frame is added before.
        /// </param>
        /// <param name="value">
        /// The value of the frame to add to the list.
        /// </param>
        /// <returns>
        /// The new element added to the list.
        /// </returns>
        public new LinkedListNode<MediaFrame> AddBefore(LinkedListNode<MediaFrame> node, MediaFrame value)
        {
            this.MemoryUsage += ContainerSize + value.GetData().Length;
            return base.AddBefore(node, value);
        }

        /// <summary>
        /// Adds a new frame at the start of the list.
        /// </summary>
        /// <param name="node">
        /// The node where the frame is added before.
        /// </param>
        public new void AddFirst(LinkedListNode<MediaFrame> node)
        {
            // All add methods hide the base with new, so adds made through a
            // LinkedList<MediaFrame> or ICollection reference bypass this count.
            this.MemoryUsage += ContainerSize + node.Value.GetData().Length;
            base.AddFirst(node);
        }

        /// <summary>
        /// Adds a new frame at the start of the list.
        /// </summary>
        /// <param name="value">
        /// The value of the frame to add to the list.
        /// </param>
        /// <returns>
        /// The new element added to the list.
        /// </returns>
        public new LinkedListNode<MediaFrame> AddFirst(MediaFrame value)
        {
            this.MemoryUsage += ContainerSize + value.GetData().Length;
            return base.AddFirst(value);
        }

        /// <summary>
        /// Adds a new frame to the end of the list.
        /// </summary>
        /// <param name="node">
        /// The node containing the frame to add to the list.
        /// </param>
        public new void AddLast(LinkedListNode<MediaFrame> node)
        {
            this.MemoryUsage += ContainerSize + node.Value.GetData().Length;
            base.AddLast(node);
        }

        /// <summary>
        /// Adds a new frame at to the end of the list.
        /// </summary>
        /// <param name="value">
        /// The new node containing the value to add to the list.
        /// </param>
        /// <returns>
        /// The new element added to the list.
        /// </returns>
        public new LinkedListNode<MediaFrame> AddLast(MediaFrame value)
        {
            this.MemoryUsage += ContainerSize + value.GetData().Length;
            return base.AddLast(value);
        }

        /// <summary>
        /// Removes all nodes from the list.
        /// </summary>
        public new void Clear()
        {
            // Reset to zero instead of subtracting each frame, since every tracked frame leaves
            // the list here.
            this.MemoryUsage = 0;
            base.Clear();
        }

        /// <summary>
        /// Removes a specified media frame from the list.
        /// </summary>
        /// <param name="node">
        /// The node containing the media frame to remove from the list.
        /// </param>
        public new void Remove(LinkedListNode<MediaFrame> node)
        {
            // Subtracts the same amount the add charged, which relies on GetData returning the
            // same length for the frame while it is in the list.
            this.MemoryUsage -= ContainerSize + node.Value.GetData().Length;
            base.Remove(node);
        }

        /// <summary>
        /// Removes the first occurrence of a specified media frame from the list.
        /// </summary>
        /// <param name="value">
        /// The value to remove from the list.
        /// </param>
        /// <returns>
        /// True if value is successfully removed, otherwise false.
        /// </returns>
        public new bool Remove(MediaFrame value)
        {
            // The base removes first so the count only drops when a matching frame was actually
            // found; with duplicates only the first match is removed and charged back once.
            if (base.Remove(value))
            {
                // The amount is taken from the passed value, which matches the removed node's cost
                // only when both have the same data length.
                this.MemoryUsage -= ContainerSize + value.GetData().Length;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Removes the node at the start of the list.
        /// </summary>
        public new void RemoveFirst()
        {
            // First is read before the base removal; on an empty list it is null, so this line
            // throws a NullReferenceException rather than the base InvalidOperationException.
            this.MemoryUsage -= ContainerSize + First.Value.GetData().Length;
            base.RemoveFirst();
        }

        /// <summary>
        /// Removes the node at the end of the list.
        /// </summary>
        public new void RemoveLast()
        {
            // Same ordering as RemoveFirst: Last must be read while the node is still in the list.
            this.MemoryUsage -= ContainerSize + Last.Value.GetData().Length;
            base.RemoveLast();
        }
    }
}
