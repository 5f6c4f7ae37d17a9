using System;
using Main;
using Xunit;
using DelphiSystem = Borland.Delphi.Units.System;

namespace Tests
{
	public class UnitTests
	{
		private class TSubBuffer : TCircularBuffer
		{
			public TSubBuffer() : base(1) { }
		}

		[Fact]
		public void CircularBufferDropsTheOldestOnceFull()
		{
			var Buffer = new TCircularBuffer(3);
			for (int I = 1; I <= 4; I++)
				Buffer.Enqueue(I);
			Assert.Equal(3, Buffer.Count);
			Assert.Equal(3, Buffer.Capacity);
			Assert.Equal(4, Buffer.Peek(0));
			Assert.Equal(2, Buffer.Peek(2));
			Assert.Throws<InvalidOperationException>(() => Buffer.Peek(3));
			Assert.Equal(2, Buffer.Dequeue());
			Assert.Equal(3, Buffer.Dequeue());
			Buffer.Enqueue(5);
			Assert.Equal(4, Buffer.Dequeue());
			Assert.Equal(5, Buffer.Dequeue());
			Assert.Throws<InvalidOperationException>(() => Buffer.Dequeue());
			Buffer.Enqueue(6);
			Buffer.Clear();
			Assert.Equal(0, Buffer.Count);
		}

		[Fact]
		public void CircularBufferClassSurface()
		{
			var Buffer = new TCircularBuffer(2);
			var Meta = Buffer.ClassType() as TCircularBuffer.MetaClass;
			Assert.Same(TCircularBuffer.MetaClass.Instance, Meta);
			var Built = Meta.Create(5) as TCircularBuffer;
			Assert.Equal(5, Built.Capacity);
			Assert.Equal("TCircularBuffer", TCircularBuffer.ClassName(Meta));
			Assert.True(TCircularBuffer.ClassNameIs(Meta, "tcircularbuffer"));
			Assert.Same(DelphiSystem.TypeOf(new object()), TCircularBuffer.ClassParent(Meta));
			Assert.Equal(typeof(TCircularBuffer), TCircularBuffer.ClassInfo(Meta));
			Assert.True(TCircularBuffer.InheritsFrom(Meta, DelphiSystem.TypeOf(new object())));
			Assert.Equal("Enqueue", TCircularBuffer.MethodName(Meta, TCircularBuffer.MethodAddress(Meta, "Enqueue")));
			Assert.NotNull(Buffer.FieldAddress("Head"));
		}

		[Fact]
		public void TypeOfGivesEachClassItsMetaClass()
		{
			Assert.Null(DelphiSystem.TypeOf(null));
			Assert.Same(TCircularBuffer.MetaClass.Instance, DelphiSystem.TypeOf(TCircularBuffer.MetaClass.Instance));
			// A subclass gets a metaclass of its own, of the nearest metaclass type.
			var Sub = DelphiSystem.TypeOf(new TSubBuffer());
			Assert.IsType<TCircularBuffer.MetaClass>(Sub);
			Assert.NotSame(TCircularBuffer.MetaClass.Instance, Sub);
			Assert.Equal("TSubBuffer", TCircularBuffer.ClassName((TCircularBuffer.MetaClass)Sub));
		}

		[Fact]
		public void CompareOrdersPrefixesFirst()
		{
			Assert.Equal(-1, DelphiSystem.Compare("ab", "abc"));
			Assert.Equal(1, DelphiSystem.Compare("abc", "ab"));
			Assert.Equal(-1, DelphiSystem.Compare("abc", "abd"));
			Assert.Equal(0, DelphiSystem.Compare(null, ""));
			Assert.Equal(0, DelphiSystem.Length(null));
			Assert.Equal(29, DelphiSystem.MonthDays[1][1]);
			Assert.Equal(28, DelphiSystem.MonthDays[0][1]);
		}

		[Fact]
		public void ResourceMessageNamesTheProperty()
		{
			string Message = Quavorix.WindowsCE.Units.ClassHelpers.NETCFDoesNotSupportReadingStringProperty("Text");
			Assert.Contains("Text", Message);
			Assert.DoesNotContain("{0}", Message);
		}
	}
}
