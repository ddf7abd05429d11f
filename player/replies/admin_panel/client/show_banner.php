[{"ban_id":"1","ban_thumbnail":"banner1.jpg","product_id":"101"}]
