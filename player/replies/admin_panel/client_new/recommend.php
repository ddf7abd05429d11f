[{"pid":"101","p_name":"北欧沙发","p_pic":"sofa.jpg","user_name":"家居馆","user_img":"logo1.jpg","industry_name":"家居","p_views":"12","p_create_date":"2019-05-01"}]
