// Stand-in for AppKit's NSLayoutConstraint (macOS host): the constraints a view keeps; its superview applies sizes and edge pins.
using System;
using Foundation;

namespace AppKit
{
    public class NSLayoutConstraint : NSObject
    {
        public NSObject FirstItem { get; private set; }

        public NSLayoutAttribute FirstAttribute { get; private set; }

        public NSLayoutRelation Relation { get; private set; }

        public NSObject SecondItem { get; private set; }

        public NSLayoutAttribute SecondAttribute { get; private set; }

        public nfloat Multiplier { get; private set; }

        public nfloat Constant { get; set; }

        public static NSLayoutConstraint Create(NSObject view1, NSLayoutAttribute attribute1, NSLayoutRelation relation, NSObject view2, NSLayoutAttribute attribute2, nfloat multiplier, nfloat constant) =>
            new NSLayoutConstraint { FirstItem = view1, FirstAttribute = attribute1, Relation = relation, SecondItem = view2, SecondAttribute = attribute2, Multiplier = multiplier, Constant = constant };

        public static NSLayoutConstraint Create(NSObject view1, NSLayoutAttribute attribute, NSLayoutRelation relation, nfloat multiplier, nfloat constant) =>
            Create(view1, attribute, relation, null, NSLayoutAttribute.NoAttribute, multiplier, constant);

        // The constant this constraint gives a size, bounded by its relation.
        internal nfloat Bound(nfloat size) => Relation == NSLayoutRelation.Equal ? Constant
            : Relation == NSLayoutRelation.GreaterThanOrEqual ? Math.Max(size, Constant) : Math.Min(size, Constant);
    }
}
